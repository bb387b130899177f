/*
 * Holds the shared int bit layouts the game reads and writes with masks: one packed value per
 * stage cell, per-cell path states, per-stage progress states, and stage-select entries. A cell
 * packs a colour in bits 0-7, a floor kind in bits 8-15, an item kind in 16-19, a fixed obstacle
 * in 20-23, a pushable block in 24-27 and the player in bit 28. Callers extract a field with its
 * mask and compare it with a shifted kind value. All the constants are static, so they are read
 * through the class name rather than through a scene instance.
 */
using UnityEngine;

public class BitFlags : MonoBehaviour {

	// できるだけ pathStateFlag は AND で演算してるが、OR で演算してるのもあるので注意
	public static readonly int	BIT_PATH_STATE_NONE = 0;

	// matrix[0][0] に入っている値の場合分けに利用している。
	// ステージ上に存在する物によって、matrix[0][0] の値が変わり、4bit の方を利用してるところはない。
	// gameManager.cs の Refresh()、outlinedSquare の OutLined()、PathController の InitializeisStage()、PlayRightTouch の PushPlayer() 
	public static readonly int	BIT_STAGE_PLAYER				=		(1<<28);
	/// <summary>
	/// Kinds within one field are counted values, not single bits: ROCK is 1&lt;&lt;24 and STICKY1
	/// is 2&lt;&lt;24, so a test must mask with 15&lt;&lt;24 and compare for equality, because cell
	/// &amp; STICKY1 is also non-zero when the cell holds TYPE7 (7&lt;&lt;24).
	/// </summary>
	public static readonly int	BIT_STAGE_MOVABLE_ROCK			=		(1<<24);
	public static readonly int	BIT_STAGE_MOVABLE_STICKY1		=		(2<<24);
	public static readonly int	BIT_STAGE_MOVABLE_STICKY2		=		(3<<24);
	public static readonly int	BIT_STAGE_MOVABLE_STICKY3		=		(4<<24);
	public static readonly int	BIT_STAGE_MOVABLE_STICKY4		=		(5<<24);
	public static readonly int	BIT_STAGE_MOVABLE_TYPE6			=		(6<<24);
	public static readonly int	BIT_STAGE_MOVABLE_TYPE7			=		(7<<24);
	public static readonly int	BIT_STAGE_MOVABLE_TYPE8			=		(8<<24);
	public static readonly int	BIT_STAGE_MOVABLE_TYPE9			=		(9<<24);
	public static readonly int	BIT_STAGE_MOVABLE_TYPE10		=		(10<<24);
	public static readonly int	BIT_STAGE_MOVABLE_TYPE11		=		(11<<24);
	public static readonly int	BIT_STAGE_MOVABLE_TYPE12		=		(12<<24);
	public static readonly int	BIT_STAGE_MOVABLE_TYPE13		=		(13<<24);
	public static readonly int	BIT_STAGE_MOVABLE_TYPE14		=		(14<<24);
	/// <summary>
	/// 15&lt;&lt;24 is the largest kind the 4-bit field holds; 16&lt;&lt;24 would spill into the
	/// player bit 28.
	/// </summary>
	public static readonly int	BIT_STAGE_MOVABLE_TYPE15		=		(15<<24);

	/// <summary>
	/// Fixed obstacles use the same 1..15 numbering one nibble lower, in bits 20-23.
	/// </summary>
	public static readonly int	BIT_STAGE_STATIC_TREE1			=		(1<<20);
	public static readonly int	BIT_STAGE_STATIC_TREE2			=		(2<<20);
	public static readonly int	BIT_STAGE_STATIC_ROCK			=		(3<<20);
	public static readonly int	BIT_STAGE_STATIC_TYPE4			=		(4<<20);
	public static readonly int	BIT_STAGE_STATIC_TYPE5			=		(5<<20);
	public static readonly int	BIT_STAGE_STATIC_TYPE6			=		(6<<20);
	public static readonly int	BIT_STAGE_STATIC_TYPE7			=		(7<<20);
	public static readonly int	BIT_STAGE_STATIC_TYPE8			=		(8<<20);
	public static readonly int	BIT_STAGE_STATIC_TYPE9			=		(9<<20);
	public static readonly int	BIT_STAGE_STATIC_TYPE10			=		(10<<20);
	public static readonly int	BIT_STAGE_STATIC_TYPE11			=		(11<<20);
	public static readonly int	BIT_STAGE_STATIC_TYPE12			=		(12<<20);
	public static readonly int	BIT_STAGE_STATIC_TYPE13			=		(13<<20);
	public static readonly int	BIT_STAGE_STATIC_TYPE14			=		(14<<20);
	public static readonly int	BIT_STAGE_STATIC_TYPE15			=		(15<<20);

	/// <summary>
	/// Items also number 1..15, in bits 16-19, and share no bits with obstacles or floors.
	/// </summary>
	public static readonly int	BIT_STAGE_OBJECT_MASHROOM		=		(1<<16);
	public static readonly int	BIT_STAGE_OBJECT_MASHROOM_POISON=		(2<<16);
	public static readonly int	BIT_STAGE_OBJECT_PLANTS1		=		(3<<16);
	public static readonly int	BIT_STAGE_OBJECT_PLANTS2		=		(4<<16);
	public static readonly int	BIT_STAGE_OBJECT_FLOWER1		=		(5<<16);
	public static readonly int	BIT_STAGE_OBJECT_FLOWER2		=		(6<<16);
	public static readonly int	BIT_STAGE_OBJECT_WEED			=		(7<<16);
	public static readonly int	BIT_STAGE_OBJECT_BUD			=		(8<<16);
	public static readonly int	BIT_STAGE_OBJECT_TYPE9			=		(9<<16);
	public static readonly int	BIT_STAGE_OBJECT_TYPE10			=		(10<<16);
	public static readonly int	BIT_STAGE_OBJECT_TYPE11			=		(11<<16);
	public static readonly int	BIT_STAGE_OBJECT_TYPE12			=		(12<<16);
	public static readonly int	BIT_STAGE_OBJECT_TYPE13			=		(13<<16);
	public static readonly int	BIT_STAGE_OBJECT_TYPE14			=		(14<<16);
	public static readonly int	BIT_STAGE_OBJECT_TYPE15			=		(15<<16);

	// ステージ上の立体一層目以外に存在する物の変数は 違う変数名とすることで、もしもの入れ間違いを回避する。
	public static readonly int	BIT_STAGE_FLOOR_NORMAL			=		(1<<8);
	/// <summary>
	/// Floor kinds run 1..21 plus 255 in bits 8-15. Kinds above 15 reach bit 12 or higher, so only
	/// the 8-bit mask tells them apart: 16&lt;&lt;8 masked with 15&lt;&lt;8 gives 0.
	/// </summary>
	public static readonly int	BIT_STAGE_FLOOR_STICKY			=		(2<<8);
	public static readonly int	BIT_STAGE_FLOOR_PUDDLE			=		(3<<8);
	public static readonly int	BIT_STAGE_FLOOR_PUDDLE_HOLE		=		(4<<8);
	public static readonly int	BIT_STAGE_FLOOR_TYPE5			=		(5<<8);
	public static readonly int	BIT_STAGE_FLOOR_TYPE6			=		(6<<8);
	public static readonly int	BIT_STAGE_FLOOR_SLIP			=		(7<<8);
	public static readonly int	BIT_STAGE_FLOOR_SAMECOLOR		=		(8<<8);
	public static readonly int	BIT_STAGE_FLOOR_JUMP			=		(9<<8);
	public static readonly int	BIT_STAGE_FLOOR_HOLE			=		(10<<8);
	public static readonly int	BIT_STAGE_FLOOR_HOLE_INF		=		(11<<8);
	public static readonly int	BIT_STAGE_FLOOR_NEEDLE_ON		=		(12<<8);
	public static readonly int	BIT_STAGE_FLOOR_NEEDLE_OFF		=		(13<<8);
	public static readonly int	BIT_STAGE_FLOOR_NEEDLE_SWITCH	=		(14<<8);
	public static readonly int	BIT_STAGE_FLOOR_TYPE15			=		(15<<8);
	public static readonly int	BIT_STAGE_FLOOR_TYPE16			=		(16<<8);
	public static readonly int	BIT_STAGE_FLOOR_TYPE17			=		(17<<8);
	public static readonly int	BIT_STAGE_FLOOR_TYPE18			=		(18<<8);
	public static readonly int	BIT_STAGE_FLOOR_TYPE19			=		(19<<8);
	public static readonly int	BIT_STAGE_FLOOR_TYPE20			=		(20<<8);
	public static readonly int	BIT_STAGE_FLOOR_TYPE21			=		(21<<8);
	
	/// <summary>
	/// 255&lt;&lt;8 is 0xFF00, every bit of the floor field, which makes it equal to the floor mask
	/// itself.
	/// </summary>
	public static readonly int	BIT_STAGE_FLOOR_TYPE255			=		(255<<8);

	// セルの各フィールドを取り出すマスク（CubeRotator で利用）
	// Floor field, bits 8-15: zero means no floor (off the stage), else compare with BIT_STAGE_FLOOR_*.
	public static readonly int	BIT_MASK_HI_LAYER_STAGE_FLOOR	=		(255<<8);
	// Low nibble of the floor field, bits 8-11: enough for the kinds 1..15 (the needle swap clears the same bits).
	public static readonly int	BIT_MASK_LO_LAYER_STAGE_FLOOR	=		(15<<8);
	// Colour field, bits 0-7, a DefinedColor value: the colour a puddle or sticky floor stamps.
	public static readonly int	BIT_MASK_STAGE_FLOOR_COLOR		=		(255<<0);
	// Item field, bits 16-19 (mushrooms, plants, flowers): the cube hops on it and picks it up.
	public static readonly int	BIT_MASK_HI_LAYER_OBJECT		=		(15<<16);
	// Static field, bits 20-23 (trees, rock): the cube can neither enter nor push it.
	public static readonly int	BIT_MASK_CUBE_MOVABLE			=		(15<<20);
	// Movable field, bits 24-27 (rock, sticky blocks): the kind value the cube pushes one cell on.
	public static readonly int	BIT_MASK_CUBE_WITH_VAL			=		(15<<24);

	// moveController の MakePathStateArray で利用
	public static readonly int	BIT_PATH_STATE_EXIST			=		(1<<0);
	/// <summary>
	/// Path states are independent single bits stored in a separate array, so several can be set at
	/// once with OR; a cell that is both movable and start holds 2+4 = 6.
	/// </summary>
	public static readonly int	BIT_PATH_STATE_MOVABLE			=		(1<<1);
	public static readonly int	BIT_PATH_STATE_START			=		(1<<2);
	public static readonly int	BIT_PATH_STATE_GOAL				=		(1<<3);
	public static readonly int	BIT_PATH_STATE_MONOLITH			=		(1<<4);
	public static readonly int	BIT_PATH_STATE_MONOLITH_ON		=		(1<<5);

	/// <summary>
	/// Per-stage progress bits. Bit 3 is left unassigned, so the bonus flags start at 16.
	/// </summary>
	public static readonly int	BIT_STAGE_STATE_CLEARED					=		(1<<0);
	public static readonly int	BIT_STAGE_STATE_PLAYABLE				=		(1<<1);
	public static readonly int	BIT_STAGE_STATE_LOCKED					=		(1<<2);

	public static readonly int	BIT_STAGE_STATE_GOT_2STAR_BONUS			=		(1<<4);
	public static readonly int	BIT_STAGE_STATE_GOT_3STAR_BONUS			=		(1<<5);
	public static readonly int	BIT_STAGE_STATE_GOT_VIDEOADS				=		(1<<6);

	// StageSelectScene の selectedStage にステージ情報を入れるときに利用しているフラグ
	public static readonly int	BIT_TOOL_STAGESELECT_START				=		(1<<0);
	public static readonly int	BIT_TOOL_STAGESELECT_GOAL				=		(1<<1);
	public static readonly int	BIT_TOOL_STAGESELECT_STAGE				=		(1<<2);
	public static readonly int	BIT_TOOL_STAGESELECT_MONOLITH			=		(1<<3);
	public static readonly int	BIT_TOOL_STAGESELECT_BONUS0				=		(1<<4);
	public static readonly int	BIT_TOOL_STAGESELECT_BONUS1				=		(1<<5);
	public static readonly int	BIT_TOOL_STAGESELECT_BONUS2				=		(1<<6);
	public static readonly int	BIT_TOOL_STAGESELECT_BONUS3				=		(1<<7);
	public static readonly int	BIT_TOOL_STAGESELECT_BONUS4				=		(1<<8);
	public static readonly int	BIT_TOOL_STAGESELECT_BONUS5				=		(1<<9);
	public static readonly int	BIT_TOOL_STAGESELECT_BONUS6				=		(1<<10);
	public static readonly int	BIT_TOOL_STAGESELECT_BONUS7				=		(1<<11);
	/// <summary>
	/// Unlike the flags above, directions are counted values 1..6 in bits 12-14. DIRECTION0 is 4096
	/// and DIRECTION5 is 6&lt;&lt;12 = 24576, so read them by masking bits 12-14 and comparing for
	/// equality.
	/// </summary>
	public static readonly int	BIT_TOOL_STAGESELECT_DIRECTION0			=		(1<<12);
	public static readonly int	BIT_TOOL_STAGESELECT_DIRECTION1			=		(2<<12);
	public static readonly int	BIT_TOOL_STAGESELECT_DIRECTION2			=		(3<<12);
	public static readonly int	BIT_TOOL_STAGESELECT_DIRECTION3			=		(4<<12);
	public static readonly int	BIT_TOOL_STAGESELECT_DIRECTION4			=		(5<<12);
	public static readonly int	BIT_TOOL_STAGESELECT_DIRECTION5			=		(6<<12);

	/// <summary>
	/// Starts as 16, bit 4 alone, which Start probes with three masks.
	/// </summary>
	private int flag = (1<<4);

	void Start () {

		Debug.LogWarning ("this.name = " + this.gameObject.name);

		// The mask (1<<4)-1 = 15 keeps bits 0-3, so 16 & 15 logs 0; the next mask, 255, keeps bits
		// 0-7 and logs 16.
		Debug.Log (flag & ((1<<4)-1));
		Debug.Log (flag & ((1<<8)-1));
		// The summed mask is 16+32+64+128 = 240, covering bits 4-7, so 16 & 240 logs 16.
		Debug.Log (flag & 		((1 << 4) + (1 << 5) + (1 << 6) + (1 << 7)));

		// True whenever any of bits 4-7 is set, because the masked value is then at least 16 and
		// so above 15; with flag at 16 this branch logs.
		if ( (flag & ((1 << 4) + (1 << 5) + (1 << 6) + (1 << 7)))  > (1<<4) - 1) {
			Debug.Log ("大きい");
		} 


	}
}
