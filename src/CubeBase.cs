/*
 * Holds a pushable cube's grid position, type and movement state. Init reads the cell's 0x0F000000
 * bits to choose NORMAL or STICKY and set the top sprite and tint. Push then shifts the grid
 * position by a step vector and moves the state from IDLE to MOVE.
 */
using DG.Tweening;
using UnityEngine;

public class CubeBase : PoolObject {

	public int cx, cy;
	protected int vx, vy;
	public int OffsetCx, OffsetCy;

	protected int cellBinary;
	protected int colorBinary;
	protected int time;

	public CubeStates state;

	// シェーダ
	public Shader shader;

	// メッシュレンダラー
	public MeshRenderer meshRenderer;

	// マテリアル
	private Material material;

	// 上部の矢印画像
	public GameObject UpSpriteGo;
	public GameObject RightSpriteGo;
	public GameObject LeftSpriteGo;

	protected CubeType cubeType;

	// キューブが可動式スイッチを押したときの処理に使うフラグ
	protected bool isOnSwitch;

	/// <summary>
	/// とりあえずInit
	/// でも初期化以外にNORMALの時に上部のソリッドカラーで、
	/// Stickyならそれ用のカラーと自分の中に持つメッソドが走っている
	/// </summary>
	/// <param name="x">X座標</param>
	/// <param name="y">Y座標</param>
	/// <param name="binary">セルの情報</param>
	public virtual void Init(int x, int y, int binary) {
		cx = x;
		cy = y;
		cellBinary = binary;
		state = CubeStates.IDLE;
		isOnSwitch = false;

		// Only the 0x0F000000 bits are compared, so color and floor bits in the same cell value do
		// not change the type.
		if ((cellBinary & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_ROCK) {
			cubeType = CubeType.NORMAL;

			// 上部のオブジェクトを見えるようにする
			UpSpriteGo.SetActive(true);
		}

		// All four sticky variants give the same result: type STICKY with color 3.
		if ((cellBinary & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY1) {
			cubeType = CubeType.STICKY;
			colorBinary = 3;
		}
		else if ((cellBinary & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY2) {
			cubeType = CubeType.STICKY;
			colorBinary = 3;
		}
		else if ((cellBinary & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY3) {
			cubeType = CubeType.STICKY;
			colorBinary = 3;
		}
		else if ((cellBinary & 0x0F000000) == BitFlags.BIT_STAGE_MOVABLE_STICKY4) {
			cubeType = CubeType.STICKY;
			colorBinary = 3;
		}

		// Sticky cubes hide the top sprite and take the color-3 tint on the renderer's material.
		if (cubeType == CubeType.STICKY) {
			// 上部に矢印カラー画像を隠す
			UpSpriteGo.SetActive(false);

			// Material
			material = meshRenderer.material;
			material.color = FillColors.GetColor32FromBinary(colorBinary);
		}
	}

	public void Push(int _vx, int _vy) {
		// A push while the cube is not IDLE is dropped; otherwise cx and cy move by the step at
		// once, and time restarts at 0.
		if (state == CubeStates.IDLE) {

			vx = _vx;
			vy = _vy;
			cx += vx;
			cy += vy;
			time = 0;

			state = CubeStates.MOVE;
		}
	}
}
