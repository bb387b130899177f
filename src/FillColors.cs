/*
 * Holds fixed UI colours and a lookup between the DefinedColor enum, its integer values and
 * Color32 values. Every lookup method calls Init lazily, so the tables are built once and then
 * shared. Unknown enum values or integers fall back to opaque white, or to a placeholder string
 * for names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public static class FillColors {

	public static readonly Color32 DefaultLabelColor = new Color32 (58, 60, 63, 255);
	public static readonly Color32 WorningLabelColor = new Color32 (212, 17, 23, 255);
    
	public static readonly Color32 RulerStageSelectColor = new Color32 (221, 223, 231, 255);
	public static readonly Color32 RulerStageGameColor = new Color32 (255, 255, 255, 255);
    
	public static readonly Color32 StageStateClearedColor = new Color32 (114, 202, 77, 255);

	public static readonly Color32 StageStateClearedColorDark = new Color32 (104, 178, 70, 255);

	public static readonly Color32 StageStatePlayableColor = new Color32 (255, 209, 19, 255);

	public static readonly Color32 StageStatePlayableColorDark = new Color32 (232, 191, 21, 255);

	public static readonly Color32 StageStateLockColor = new Color32 (108, 122, 137, 255);
	public static readonly Color32 StageStateLockColorDark = new Color32 (91, 103, 114, 255);

	public static readonly Color32 PinShadowColor = new Color32 (171, 171, 171, 100);
	public static readonly Color32 PinShadowColorClear = new Color32 (171, 171, 171, 0);

	/// <summary>
	/// Every DefinedColor value, in the order Enum.GetValues returns them; it is filled only by
	/// Init.
	/// </summary>
	public static List<DefinedColor> listAllDefinedColors;
	
	// Color Binary - Enum と、 UnityEngine.Color32 は変換テーブルを持たない
	// 下記の Dictionary を介して相互変換する
	public static Dictionary<int, DefinedColor> kDefinedColorTable;
	static Dictionary<DefinedColor, Color32> kColor32Table;

	/// <summary>
	/// Guards Init so repeated calls don't rebuild the tables; a second build would throw on the
	/// duplicate Dictionary keys.
	/// </summary>
	private static bool isInitDone = false;

	public static void Init() {
		if (!isInitDone) {

			// 以下のことを自動でできるようにしている
			listAllDefinedColors = new List<DefinedColor>();

			// The list is built from the enum itself, so adding an enum member needs no change
			// here, only a colour entry below.
			foreach (DefinedColor val in Enum.GetValues(typeof(DefinedColor))) {
				listAllDefinedColors.Add(val);
			}


			kDefinedColorTable = new Dictionary<int, DefinedColor>();
			foreach (var val in listAllDefinedColors) {

				// Dictionary.Add throws if two enum members share one integer value, so each
				// member needs a distinct number.
				kDefinedColorTable.Add((int)val, val);
			}

			// Enum members with no entry here still resolve, through the checks in the getters, to
			// white.
			kColor32Table = new Dictionary<DefinedColor, Color32>();

			kColor32Table.Add(DefinedColor.White, new Color32(255, 255, 255, 255));

			kColor32Table.Add(DefinedColor.Background, new Color32(224, 241, 235, 255));
			kColor32Table.Add(DefinedColor.FloorBase, new Color32(238, 244, 238, 255));

 			kColor32Table.Add(DefinedColor.LuckyYellow, new Color32(245, 228, 1, 255));
			kColor32Table.Add(DefinedColor.Canary, new Color32(255, 232, 146, 255));
			kColor32Table.Add(DefinedColor.Hardprorovsocu, new Color32(27, 252, 15, 255));
			kColor32Table.Add(DefinedColor.LightGreen, new Color32(167, 204, 92, 255));
			kColor32Table.Add(DefinedColor.Orange, new Color32(240, 151, 67, 255));
			kColor32Table.Add(DefinedColor.LightBlue, new Color32(118, 190, 233, 255));
			kColor32Table.Add(DefinedColor.ThinBlue, new Color32(140, 207, 231, 255));
			kColor32Table.Add(DefinedColor.LipPurple, new Color32(184, 126, 188, 255));
			kColor32Table.Add(DefinedColor.SmartPurple, new Color32(90, 142, 198, 255));
			kColor32Table.Add(DefinedColor.SeaPool, new Color32(166, 183, 211, 255));
			kColor32Table.Add(DefinedColor.Pink, new Color32(230, 151, 151, 255));
			kColor32Table.Add(DefinedColor.LightSalmonPink, new Color32(255, 166, 158, 255));
			kColor32Table.Add(DefinedColor.DarkSienna, new Color32(46, 2, 25, 255));
			kColor32Table.Add(DefinedColor.SpaceCadet, new Color32(46, 45, 77, 255));
			kColor32Table.Add(DefinedColor.Morning, new Color32(205, 246, 193, 255));
			kColor32Table.Add(DefinedColor.SkateLink, new Color32(156, 224, 254, 255));
			kColor32Table.Add(DefinedColor.PoisonFace, new Color32(138, 73, 140, 255));

			isInitDone = true;
		}
	}

	public static Color32 GetColor32FromName(DefinedColor col) {
		if (!isInitDone) {
			Init();
		}

		if (!kColor32Table.ContainsKey(col)) {
			return new Color32(255, 255, 255, 255);
		}

		return kColor32Table[col];
	}

	public static Color32 GetColor32FromBinary(int binary) {
		if (!isInitDone) {
			Init();
		}

		// Two lookups are needed: integer to enum, then enum to colour; a miss at either step
		// returns white.
		if (!kDefinedColorTable.ContainsKey(binary)) {
			return new Color32(255, 255, 255, 255);
		}
		DefinedColor definedName = kDefinedColorTable[binary];

		if (!kColor32Table.ContainsKey(definedName)) {
			return new Color32(255, 255, 255, 255);
		}

		return kColor32Table[definedName];
	}

	public static string GetNameFromBinary(int binary) {
		
		if (!isInitDone) {
			Init();
		}

		// Only the integer table is used here, so a member with no colour still returns its enum
		// name.
		if (!kDefinedColorTable.ContainsKey(binary)) {
			return "no registered color";
		}

		return kDefinedColorTable[binary].ToString();	
	}

	public static bool IsSameColor(Color32 col32, DefinedColor definedName) {

		if (!isInitDone) {
			Init();
		}

		// Alpha is not compared, so a colour with alpha 0 still matches a defined colour with the
		// same RGB.
		Color32 col32InDefined =  GetColor32FromName(definedName);
		if (col32.r == col32InDefined.r &&
			col32.g == col32InDefined.g &&
			col32.b == col32InDefined.b) {
			return true;
		}

		return false;
	}
}
