/*
 * Holds sound names and resource paths built as "Sounds/" plus a name, together with a list of the
 * bare names.
 */
using System.Collections.Generic;

public static class FillSounds {
	public static string AltoFX01 = "altoFX-01";
	public static string SoundXyloG2 = "xylophone_g2";
	public static string SoundGroundedKit06 = "GroundedKit06";
	public static string BarinZapFul = "brainzap_ful";
	public static string DM_CGS_24 = "DM-CGS-24";

	public static readonly List<string> ListAllSound;

	public static string BASE = "Sounds/";
	/// <summary>
	/// Static field initializers run in textual order, so BASE must stay above these lines, or they
	/// would hold the bare name alone.
	/// </summary>
	public static string IntroSound = BASE + AltoFX01; // Intro Sound
	public static string BackFrontMoveSound = BASE + SoundXyloG2; // aw - Back Front 移動時の音
	public static string LeftRightMoveSound = BASE + SoundXyloG2; // ax - Left Right　移動時の音
	public static string StampSound = BASE + SoundXyloG2; // ay - 確定
	public static string ButtonClickSound = BASE + SoundXyloG2; // 選択、長押し加速、ジャブ移動

	/// <summary>
	/// The list gets the names without the "Sounds/" prefix, one per sound, in the order added.
	/// </summary>
	static FillSounds()
	{
		List<string> localList = new List<string>();
		localList.Add(AltoFX01);
		localList.Add(SoundXyloG2);
		localList.Add(SoundGroundedKit06);
		localList.Add(BarinZapFul);
		localList.Add(DM_CGS_24);

		ListAllSound = localList;
	}

}
