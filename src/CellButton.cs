/*
 * Shows one grid cell's packed integer value as a fill color plus text labels. SetBinary splits
 * the value into bit fields: the low byte picks the color and its name through FillColors, and
 * each higher field maps a code to an option label. The fields are checked in a fixed order, so
 * when several are set, the last matching one decides the label.
 */
using UnityEngine;

public class CellButton : MonoBehaviour {
	public int myIndexX;
	public int myIndexY;
	public int myBinary;

	public UnityEngine.UI.Text OptionLabel;
	public UnityEngine.UI.Text BinaryLabel;
	public UnityEngine.UI.Text ColorNameLabel;
	public UnityEngine.UI.Image CellImage;

	public void SetBinary(int binary)
	{
		myBinary = binary;
		BinaryLabel.text = myBinary.ToString();
		// Only the low byte (0 to 255) picks the color; for example 0x00010203 gives level 0x03.
		int colorLevel = binary & 0x000000FF;
		Color c = FillColors.GetColor32FromBinary( colorLevel );
		CellImage.color = c;
		ColorNameLabel.text = FillColors.GetNameFromBinary( colorLevel );

		// Cleared first so that a value with no recognised flag shows an empty label instead of
		// the text this cell showed before.
		OptionLabel.text = "";
		if ( (binary & 0x10000000) == BitFlags.BIT_STAGE_PLAYER ) {
			OptionLabel.text = "Player";
		}

		// Each field is isolated by its mask and compared whole, so a value matches only when the
		// field's code equals a constant exactly; this field keeps bits 24 to 27.
		int m = binary & 0x0F000000;
		if ( m == BitFlags.BIT_STAGE_MOVABLE_ROCK ) {
			OptionLabel.text = "M-Rock";
		} else if ( m == BitFlags.BIT_STAGE_MOVABLE_STICKY1 ) {
			OptionLabel.text = "M-Sticky1";
		} else if ( m == BitFlags.BIT_STAGE_MOVABLE_STICKY2 ) {
			OptionLabel.text = "M-Sticky2";
		} else if ( m == BitFlags.BIT_STAGE_MOVABLE_STICKY3 ) {
			OptionLabel.text = "M-Sticky3";
		} else if ( m == BitFlags.BIT_STAGE_MOVABLE_STICKY4 ) {
			OptionLabel.text = "M-Sticky4";
		} 

		int s = binary & 0x00F00000;
		if ( s == BitFlags.BIT_STAGE_STATIC_TREE1 ) {
			OptionLabel.text = "Tree1";
		} else if ( s == BitFlags.BIT_STAGE_STATIC_TREE2 ) {
			OptionLabel.text = "Tree2";
		} else if ( s == BitFlags.BIT_STAGE_STATIC_ROCK ) {
			OptionLabel.text = "StaticRock";
		} 

		int o = binary & 0x000F0000;
		if ( o == BitFlags.BIT_STAGE_OBJECT_MASHROOM ) {
			OptionLabel.text = "Mashroom";
		} else if ( o == BitFlags.BIT_STAGE_OBJECT_MASHROOM_POISON ) {
			OptionLabel.text = "Mash Poison";
		} else if ( o == BitFlags.BIT_STAGE_OBJECT_PLANTS1 ) {
			OptionLabel.text = "Plants1";
		} else if ( o == BitFlags.BIT_STAGE_OBJECT_PLANTS2 ) {
			OptionLabel.text = "Plants2";
		} else if ( o == BitFlags.BIT_STAGE_OBJECT_FLOWER1 ) {
			OptionLabel.text = "Flower1";
		} else if ( o == BitFlags.BIT_STAGE_OBJECT_FLOWER2 ) {
			OptionLabel.text = "Flower2";
		} else if ( o == BitFlags.BIT_STAGE_OBJECT_WEED ) {
			OptionLabel.text = "Weed";
		} else if ( o == BitFlags.BIT_STAGE_OBJECT_BUD ) {
			OptionLabel.text = "Bud";
		}

		// The floor field spans a full byte (bits 8 to 15) and is checked last, so a floor name
		// replaces any label set above.
		int f = binary & 0x0000FF00;
		if ( f == BitFlags.BIT_STAGE_FLOOR_STICKY ) {
			OptionLabel.text = "Sticky";
		} else if ( f == BitFlags.BIT_STAGE_FLOOR_PUDDLE ) {
			OptionLabel.text = "Puddle";
		} else if ( f == BitFlags.BIT_STAGE_FLOOR_PUDDLE_HOLE ) {
			OptionLabel.text = "PuddleHole";
		} else if ( f == BitFlags.BIT_STAGE_FLOOR_HOLE ) {
			OptionLabel.text = "Hole";
		} else if ( f == BitFlags.BIT_STAGE_FLOOR_SLIP ) {
			OptionLabel.text = "Slip";
		} else if ( f == BitFlags.BIT_STAGE_FLOOR_SAMECOLOR ) {
			OptionLabel.text = "SameColor";
		} else if ( f == BitFlags.BIT_STAGE_FLOOR_HOLE_INF ) {
			OptionLabel.text = "HoleInf";
		} else if ( f == BitFlags.BIT_STAGE_FLOOR_NEEDLE_ON ) {
			OptionLabel.text = "Needle On";
		} else if ( f == BitFlags.BIT_STAGE_FLOOR_NEEDLE_OFF ) {
			OptionLabel.text = "Needle Off";
		} else if ( f == BitFlags.BIT_STAGE_FLOOR_NEEDLE_SWITCH ) {
			OptionLabel.text = "Needle Switch";
		}
	}
}
