/// <summary>
/// Holds scene and window names as static read-only strings so callers share one spelling. Each
/// value is a three-digit number, an underscore and a name, and the value can differ from the field
/// name, as GameClearWindow holds a StageClearWindow value.
/// </summary>
public static class SceneNames
{
	public static readonly string BootScene = "100_BootScene";

	public static readonly string StageSelectScene = "200_StageSelectScene";

	public static readonly string StageConfirmWindow = "210_StageConfirmWindow";

	public static readonly string ShopWindow = "220_ShopWindow";

	public static readonly string MenuWindow = "300_MenuWindow";

	public static readonly string HintWindow = "310_HintWindow";

	public static readonly string GameMainScene = "400_GameMainScene";

	public static readonly string PauseWindow = "410_PauseWindow";

	public static readonly string UseEnergyBarWindow = "420_UseEnergyBarWindow";

	public static readonly string GameClearWindow = "500_StageClearWindow";

	public static readonly string GameOverWindow = "600_GameOverWindow";

	public static readonly string PlayerPrefsWindow = "920_PlayerPrefsTool";
}
