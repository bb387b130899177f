using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Holds the strings of the loaded language file, keyed by LocalizeKeys names, and the fonts of
/// both languages. On a Text, shows the string of LabelKey in the current language's font.
/// Numbered key runs are read by offset from their first key, so each run must stay contiguous.
/// </summary>
public class Localizer : MonoBehaviour {

	public static Font Font_En;
	public static Font Font_Jp;

	/// <summary>
	/// Replaced as a whole by LangFileLoader on each language load.
	/// </summary>
	public static Dictionary<string, string> DicLanguageStrings = new Dictionary<string, string>();

	// Every Localizer made so far, active or not, so a hidden label also follows a language change.
	static List<Localizer> listLocalizers = new List<Localizer>();

	const int NUM_STAGECLEAR_WORDS = 8;	// WordFillStageClear0 - 7
	const int NUM_HIT_MONOLITH_WORDS = 7;	// WordFillHitMonolith0 - 6
	const int NUM_MONOLITH_TALKS = 5;	// WordMonolithSay0_0 - WordFillRespond4
	const int NUM_MONOLITH_TALK_LINES = 3;	// Say n_0, Say n_1, Respond n
	const int NUM_FIRST_ENDING_LINES = 11;	// WordFirstEnding0_0 - WordFirstEnding1_2

	public LocalizeKeys LabelKey;

	//================================================================
	/// <summary>
	/// Applied in Awake only, so a window that later formats or replaces the label text keeps its
	/// own text when the label is shown again.
	/// </summary>
	void Awake()
	{
		listLocalizers.Add(this);
		SetLocalizedString();
	}

	void OnDestroy()
	{
		listLocalizers.Remove(this);
	}

	/// <summary>
	/// Shows LabelKey's string and the current language's font on this object's Text. A key the
	/// loaded file lacks (or no file loaded yet) leaves the label as it is.
	/// </summary>
	public void SetLocalizedString()
	{
		Text label = GetComponent<Text>();
		if (label == null)
		{
			return;
		}

		string str;
		if (DicLanguageStrings == null || !DicLanguageStrings.TryGetValue(LabelKey.ToString(), out str))
		{
			return;
		}

		Font font = GetCurrentFont();
		if (font != null)
		{
			label.font = font;
		}
		label.text = str;
	}

	//================================================================
	static Font GetCurrentFont()
	{
		if (DataManager.Instance.SelectedLanguage == Const.LANG_JAPANESE)
		{
			return Font_Jp;
		}
		return Font_En;
	}

	/// <summary>
	/// Applies the loaded language to every live Localizer. Called after a language file loads.
	/// </summary>
	public static void SetLocalizedStrings()
	{
		// Destroyed ones (a closed scene) are dropped on the way.
		listLocalizers.RemoveAll(l => l == null);
		foreach (Localizer localizer in listLocalizers.ToArray())
		{
			localizer.SetLocalizedString();
		}
	}

	/// <summary>
	/// A key the loaded file lacks returns its own name, so the gap shows on screen.
	/// </summary>
	public static string GetLocalizedString(LocalizeKeys key)
	{
		string str;
		if (DicLanguageStrings != null && DicLanguageStrings.TryGetValue(key.ToString(), out str))
		{
			return str;
		}
		Debug.LogWarning("[Localizer] no string for " + key);
		return key.ToString();
	}

	/// <summary>
	/// Any of the stage clear words.
	/// </summary>
	public static LocalizeKeys GetRandomStageClearWordKey()
	{
		int index = Random.Range(0, NUM_STAGECLEAR_WORDS);
		return LocalizeKeys.WordFillStageClear0 + index;
	}

	/// <summary>
	/// WordFillGameOver1 - 4 only: 0 is kept for the first game over, 5 for poison, 6 for needle.
	/// </summary>
	public static LocalizeKeys GetRandomGameOverWordKey()
	{
		int index = Random.Range(1, 5);
		return LocalizeKeys.WordFillGameOver0 + index;
	}

	/// <summary>
	/// The line for bumping into the zero-based monolith; past the last line the last one repeats.
	/// </summary>
	public static LocalizeKeys GetFillHitMonolithKeys(int monolithIndex)
	{
		int index = Mathf.Clamp(monolithIndex, 0, NUM_HIT_MONOLITH_WORDS - 1);
		return LocalizeKeys.WordFillHitMonolith0 + index;
	}

	/// <summary>
	/// The zero-based monolith's two lines, then the cube's answer.
	/// </summary>
	public static string[] GetMonolithAndFillRespondStrings(int index)
	{
		int talk = Mathf.Clamp(index, 0, NUM_MONOLITH_TALKS - 1);
		LocalizeKeys first = LocalizeKeys.WordMonolithSay0_0 + talk * NUM_MONOLITH_TALK_LINES;

		string[] strs = new string[NUM_MONOLITH_TALK_LINES];
		for (int i = 0; i < strs.Length; i++)
		{
			strs[i] = GetLocalizedString(first + i);
		}
		return strs;
	}

	/// <summary>
	/// The first ending in order: the monolith's eight lines, then the cube's three.
	/// </summary>
	public static string[] GetFirstEndingRespondStrings()
	{
		string[] strs = new string[NUM_FIRST_ENDING_LINES];
		for (int i = 0; i < strs.Length; i++)
		{
			strs[i] = GetLocalizedString(LocalizeKeys.WordFirstEnding0_0 + i);
		}
		return strs;
	}
}
