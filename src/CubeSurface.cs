/*
 * Holds the state of one cube face: a mesh with its own material, a colour value with a fill flag,
 * an id, and the direction the face currently points. Start builds a new material from shader so
 * that each face can be recoloured on its own. FillColor sets the colour at once and
 * FillColorTween fades to it, and both derive isFilled from the value. The Face* methods reset
 * directon from myId to a fixed layout. ChangeDirection turns directon after a one-cell roll, and
 * GetNextSurfaceDirection works out the same result without storing it.
 */
using DG.Tweening;
using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// キューブ6面管理スクリプト
/// 各面のTransformと塗り状態・顔方向の管理
/// • キューブ6面の一つ一つの情報保持オブジェクト
/// • 塗り状態・面ID・上下左右正面背面の向きなどの情報
/// </summary>
public class CubeSurface : MonoBehaviour
{
    /// <summary>
    /// 面が持つ向きのデータ
    /// </summary>
    public SurfaceDirection directon;
    /// <summary>
    /// キューブの面とbindさせるオブジェクト
    /// </summary>
    public MeshRenderer meshRenderer;
    /// <summary>
    /// 移動時の塗りマテリアルを新たに作って塗り変える際に使うシェーダーの保持
    /// </summary>
    public Shader shader;
    /// <summary>
    /// 塗り状態フラグ
    /// </summary>
    public bool isFilled;

    /// <summary>
    /// 色を塗り替える用に生成したマテリアル
    /// </summary>
    Material material;
    /// <summary>
    /// 面ID（向き情報のリセット時の判定に使う）
    /// </summary>
    public int myId;

    /// <summary>
    /// 現在の塗りの状態の２進数
    /// </summary>
    public int colorBinary;

    void Start()
    {
        // Each face gets its own Material instance, so changing material.color affects only this
        // face. FillColor and FillColorTween both write to this material, so they rely on Start
        // having run first.
        material = new Material(shader);
        // Every face begins with the colour for value 0, the unfilled value.
        material.color = FillColors.GetColor32FromBinary(0);
        this.meshRenderer.material = material;
    }

    /// <summary>
    /// 塗り関数（マテリアルのカラー塗替え）
    /// </summary>
    /// <param name="colBinary">colBinary；０：非塗り B001：赤　B010：緑　B100：青　B111：白</param>
    public void FillColor(int colBinary)
    {
        // isFilled is false only for 0 and true for any other value, including values outside the
        // list given in the summary.
        colorBinary = colBinary;
        material.color = FillColors.GetColor32FromBinary(colorBinary);

        if (colBinary == 0) { isFilled = false; }
        else { isFilled = true; }
    }

    public void FillColorTween(int colBinary)
    {
        // Unlike FillColor, colorBinary and isFilled change at once while the visible colour fades
        // over 1.5 seconds, so code that reads them sees the new state before the fade ends.
        colorBinary = colBinary;
        Color32 col = FillColors.GetColor32FromBinary(colorBinary);
        material.DOColor((Color)col, 1.5f);

        if (colBinary == 0) { isFilled = false; }
        else { isFilled = true; }
    }

    /// <summary>
    /// 面IDによる向き情報のリセット
    /// 初期状態の方向ベクトルリセットに使う
    /// </summary>
    public void FaceFrontDirection()
    {
        // playerの回転y=0で正面固定
        switch (myId)
        {
            // myId values 0 to 5 map to FRONT, LEFT, RIGHT, BACK, UP and DOWN, and any other id
            // leaves directon unchanged. The other Face* layouts below differ from this base
            // layout.
            case 0:
                directon = SurfaceDirection.FRONT;
                break;
            case 1:
                directon = SurfaceDirection.LEFT;
                break;
            case 2:
                directon = SurfaceDirection.RIGHT;
                break;
            case 3:
                directon = SurfaceDirection.BACK;
                break;
            case 4:
                directon = SurfaceDirection.UP;
                break;
            case 5:
                directon = SurfaceDirection.DOWN;
                break;
        }
    }

    public void FaceBackDirection()
    {
        // playerの回転y=180で反転
        switch (myId)
        {
            // Compared with the base layout, FRONT and BACK swap and LEFT and RIGHT swap, while UP
            // and DOWN stay the same, as a half turn about the vertical axis would do.
            case 0:
                directon = SurfaceDirection.BACK;
                break;
            case 1:
                directon = SurfaceDirection.RIGHT;
                break;
            case 2:
                directon = SurfaceDirection.LEFT;
                break;
            case 3:
                directon = SurfaceDirection.FRONT;
                break;
            case 4:
                directon = SurfaceDirection.UP;
                break;
            case 5:
                directon = SurfaceDirection.DOWN;
                break;
        }
    }

    public void FaceRightDirection()
    {
        // playerの回転y=90で左右カメラ移動、プレイヤー回転では使わない
        switch (myId)
        {
            // A quarter turn of the base layout: id 0 faces RIGHT, id 1 FRONT, id 2 BACK and id 3
            // LEFT, while ids 4 and 5 keep UP and DOWN.
            case 0:
                directon = SurfaceDirection.RIGHT;
                break;
            case 1:
                directon = SurfaceDirection.FRONT;
                break;
            case 2:
                directon = SurfaceDirection.BACK;
                break;
            case 3:
                directon = SurfaceDirection.LEFT;
                break;
            case 4:
                directon = SurfaceDirection.UP;
                break;
            case 5:
                directon = SurfaceDirection.DOWN;
                break;
        }
    }

    public void FaceLeftDirection()
    {
        // playerの回転y=-90で左右カメラ移動、プレイヤー回転では使わない
        switch (myId)
        {
            // The opposite quarter turn to FaceRightDirection: id 0 faces LEFT, id 1 BACK, id 2
            // FRONT and id 3 RIGHT, with ids 4 and 5 still UP and DOWN.
            case 0:
                directon = SurfaceDirection.LEFT;
                break;
            case 1:
                directon = SurfaceDirection.BACK;
                break;
            case 2:
                directon = SurfaceDirection.FRONT;
                break;
            case 3:
                directon = SurfaceDirection.RIGHT;
                break;
            case 4:
                directon = SurfaceDirection.UP;
                break;
            case 5:
                directon = SurfaceDirection.DOWN;
                break;
        }
    }

    public void FaceFrontUpDirection()
    {
        // 正面の面が上を向いた状態の向き情報セット
        switch (myId)
        {
            // The base front face now points up: ids 0 and 3 become UP and DOWN, ids 4 and 5
            // become BACK and FRONT, and the side ids 1 and 2 keep LEFT and RIGHT.
            case 0:
                directon = SurfaceDirection.UP;
                break;
            case 1:
                directon = SurfaceDirection.LEFT;
                break;
            case 2:
                directon = SurfaceDirection.RIGHT;
                break;
            case 3:
                directon = SurfaceDirection.DOWN;
                break;
            case 4:
                directon = SurfaceDirection.BACK;
                break;
            case 5:
                directon = SurfaceDirection.FRONT;
                break;
        }
    }

    /// <summary>
    /// 移動方向に応じて回転移動後の面の向きを更新する
    /// </summary>
    /// <param name="vx">vx；X軸方向ベクトル</param>
    /// <param name="vy">vy；Y軸方向ベクトル</param>
    public void ChangeDirection(int vx, int vy)
    {
        // 左右方向の移動
        if (vy == 0)
        {
            // 右方向へ
            if (vx == 1)
            {
                // 前が下へ回転
                switch (directon)
                {
                    // A vx of +1 cycles FRONT→DOWN→BACK→UP→FRONT. LEFT and RIGHT lie on the
                    // rotation axis and keep their value. For example, a face that was UP is FRONT
                    // after the roll.
                    case SurfaceDirection.FRONT:
                        directon = SurfaceDirection.DOWN;
                        break;
                    case SurfaceDirection.LEFT:
                        break;
                    case SurfaceDirection.RIGHT:
                        break;
                    case SurfaceDirection.BACK:
                        directon = SurfaceDirection.UP;
                        break;
                    case SurfaceDirection.UP:
                        directon = SurfaceDirection.FRONT;
                        break;
                    case SurfaceDirection.DOWN:
                        directon = SurfaceDirection.BACK;
                        break;
                }
            }
            // 左方向へ
            else if (vx == -1)
            {
                switch (directon)
                {
                    // A vx of -1 runs the same cycle backwards (FRONT→UP→BACK→DOWN→FRONT), so a +1
                    // roll followed by a -1 roll puts every face back where it was.
                    case SurfaceDirection.FRONT:
                        directon = SurfaceDirection.UP;
                        break;
                    case SurfaceDirection.LEFT:
                        break;
                    case SurfaceDirection.RIGHT:
                        break;
                    case SurfaceDirection.BACK:
                        directon = SurfaceDirection.DOWN;
                        break;
                    case SurfaceDirection.UP:
                        directon = SurfaceDirection.BACK;
                        break;
                    case SurfaceDirection.DOWN:
                        directon = SurfaceDirection.FRONT;
                        break;
                }
            }
        }

        // 前後方向の移動
        if (vx == 0)
        {
            // 上方向へ
            if (vy == 1)
            {
                // A vy of +1 cycles LEFT→UP→RIGHT→DOWN→LEFT around the FRONT–BACK axis, which
                // stays fixed; for example, DOWN becomes LEFT. When vx and vy are both nonzero or
                // both zero, neither block matches and directon is left unchanged.
                switch (directon)
                {
                    case SurfaceDirection.FRONT:
                        break;
                    case SurfaceDirection.LEFT:
                        directon = SurfaceDirection.UP;
                        break;
                    case SurfaceDirection.RIGHT:
                        directon = SurfaceDirection.DOWN;
                        break;
                    case SurfaceDirection.BACK:
                        break;
                    case SurfaceDirection.UP:
                        directon = SurfaceDirection.RIGHT;
                        break;
                    case SurfaceDirection.DOWN:
                        directon = SurfaceDirection.LEFT;
                        break;
                }
            }
            // 下方向へ
            else if (vy == -1)
            {
                // A vy of -1 is the reverse cycle, so it undoes a vy of +1.
                switch (directon)
                {
                    case SurfaceDirection.FRONT:
                        break;
                    case SurfaceDirection.LEFT:
                        directon = SurfaceDirection.DOWN;
                        break;
                    case SurfaceDirection.RIGHT:
                        directon = SurfaceDirection.UP;
                        break;
                    case SurfaceDirection.BACK:
                        break;
                    case SurfaceDirection.UP:
                        directon = SurfaceDirection.LEFT;
                        break;
                    case SurfaceDirection.DOWN:
                        directon = SurfaceDirection.RIGHT;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 移動後の面の向きを計算して返す（自身の向きは変更しない）
    /// </summary>
    /// <param name="vx">vx；X座標移動方向ベクトル</param>
    /// <param name="vy">vy；Y座標移動方向ベクトル</param>
    /// <returns>SurfaceDirection</returns>
    public SurfaceDirection GetNextSurfaceDirection(int vx, int vy)
    {
        // dir starts as FRONT, and that is returned whenever neither block matches (for example vx
        // = vy = 0, or a diagonal), whatever the current direction. In that case ChangeDirection
        // instead keeps the current direction.
        SurfaceDirection dir = SurfaceDirection.FRONT;

        // 左右方向の移動
        if (vy == 0)
        {
            // 右方向へ
            if (vx == 1)
            {
                // 前が下へ回転
                switch (directon)
                {
                    // These tables repeat ChangeDirection case for case, spelling out the
                    // unchanged axes, so the two methods must be edited together to give the same
                    // answers.
                    case SurfaceDirection.FRONT:
                        dir = SurfaceDirection.DOWN;
                        break;
                    case SurfaceDirection.LEFT:
                        dir = SurfaceDirection.LEFT;
                        break;
                    case SurfaceDirection.RIGHT:
                        dir = SurfaceDirection.RIGHT;
                        break;
                    case SurfaceDirection.BACK:
                        dir = SurfaceDirection.UP;
                        break;
                    case SurfaceDirection.UP:
                        dir = SurfaceDirection.FRONT;
                        break;
                    case SurfaceDirection.DOWN:
                        dir = SurfaceDirection.BACK;
                        break;
                }
            }
            // 左方向へ
            else if (vx == -1)
            {
                switch (directon)
                {
                    case SurfaceDirection.FRONT:
                        dir = SurfaceDirection.UP;
                        break;
                    case SurfaceDirection.LEFT:
                        dir = SurfaceDirection.LEFT;
                        break;
                    case SurfaceDirection.RIGHT:
                        dir = SurfaceDirection.RIGHT;
                        break;
                    case SurfaceDirection.BACK:
                        dir = SurfaceDirection.DOWN;
                        break;
                    case SurfaceDirection.UP:
                        dir = SurfaceDirection.BACK;
                        break;
                    case SurfaceDirection.DOWN:
                        dir = SurfaceDirection.FRONT;
                        break;
                }
            }
        }

        // 前後方向の移動
        if (vx == 0)
        {
            // 上方向へ
            if (vy == 1)
            {
                // For a vy of +1, FRONT and BACK return themselves, and the sides rotate
                // LEFT→UP→RIGHT→DOWN.
                switch (directon)
                {
                    case SurfaceDirection.FRONT:
                        dir = SurfaceDirection.FRONT;
                        break;
                    case SurfaceDirection.LEFT:
                        dir = SurfaceDirection.UP;
                        break;
                    case SurfaceDirection.RIGHT:
                        dir = SurfaceDirection.DOWN;
                        break;
                    case SurfaceDirection.BACK:
                        dir = SurfaceDirection.BACK;
                        break;
                    case SurfaceDirection.UP:
                        dir = SurfaceDirection.RIGHT;
                        break;
                    case SurfaceDirection.DOWN:
                        dir = SurfaceDirection.LEFT;
                        break;
                }
            }
            // 下方向へ
            else if (vy == -1)
            {
                // For a vy of -1, the sides rotate the other way: LEFT→DOWN→RIGHT→UP.
                switch (directon)
                {
                    case SurfaceDirection.FRONT:
                        dir = SurfaceDirection.FRONT;
                        break;
                    case SurfaceDirection.LEFT:
                        dir = SurfaceDirection.DOWN;
                        break;
                    case SurfaceDirection.RIGHT:
                        dir = SurfaceDirection.UP;
                        break;
                    case SurfaceDirection.BACK:
                        dir = SurfaceDirection.BACK;
                        break;
                    case SurfaceDirection.UP:
                        dir = SurfaceDirection.LEFT;
                        break;
                    case SurfaceDirection.DOWN:
                        dir = SurfaceDirection.RIGHT;
                        break;
                }
            }
        }

        // directon is never written in this method, so callers can use it to look ahead before a
        // roll.
        return dir;
    }
}
