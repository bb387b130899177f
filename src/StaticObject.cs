/*
 * Sets up a pooled tree for one grid cell. Init stores the coordinates, enables the sprite child,
 * and chooses Tree1 or Tree2 from bits 20 to 23 of the given cell value. GetMyBinary reads the
 * live cell from StageCellManager rather than the value that was passed to Init.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

#region オブジェクトクラス
// 木とかフィールドオブジェクト
public class StaticObject : PoolObject
{
    public static PoolManager<StaticObject> Pool = null;

    public SpriteRenderer SpRenerer = null;

    public Sprite Tree1Sp = null;
    public Sprite Tree2Sp = null;
    public GameObject MattGo = null;
    
    public int cx = 0;
    public int cy = 0;

    public int MyBinary = 0;

    // セルバイナリの取得
    public int GetMyBinary()
    {
        // Because this reads the cell each time it is called, any changes made after Init are
        // reflected.
        return StageCellManager.GetCell(cx,cy);
    }
    public void Init( int x, int y, int cellBinary )
    {
        cx = x;
        cy = y;
        SpRenerer.gameObject.SetActive( true );

        // If neither tree value matches, the sprite keeps its previous sprite and offset.
        if ( ( cellBinary & 0x00F00000 ) == BitFlags.BIT_STAGE_STATIC_TREE1 )
        {
            gameObject.name = "Tree1";
            SpRenerer.sprite = Tree1Sp;
            Vector3 pos = SpRenerer.transform.localPosition;
            pos.x = 0.206f;
            pos.z = -0.316f;
            SpRenerer.transform.localPosition = pos;
        }
        else if ( ( cellBinary & 0x00F00000 ) == BitFlags.BIT_STAGE_STATIC_TREE2 )
        {
            gameObject.name = "Tree2";
            SpRenerer.sprite = Tree2Sp;
            Vector3 pos = SpRenerer.transform.localPosition;
            pos.x = 0.244f;
            pos.z = -0.258f;
            SpRenerer.transform.localPosition = pos;
        }
    }

}
#endregion
