/*
 * Loads both fonts into Localizer and then, one frame later, the language JSON named by
 * DataManager.SelectedLanguage. Its strings are copied into Localizer.DicLanguageStrings before
 * LoadCompleteAction is raised.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

using MiniJSON;

public class LangFileLoader : MonoBehaviour
{
    public System.Action LoadCompleteAction;

    public void StartLoadLanguageJson()
    {
        Localizer.Font_En = Resources.Load("Fonts/" + Const.FontName_En) as Font;
        Localizer.Font_Jp = Resources.Load("Fonts/" + Const.FontName_Jp) as Font;
        StartCoroutine(LoadLanguageJson("Localization/" + DataManager.Instance.SelectedLanguage));

    }

    IEnumerator LoadLanguageJson(string path)
    {
        Debug.Log("LoadJsonFile " + path + "の読み込み開始");
        yield return null;
        Debug.Log("すべての　Lang Jsonファイル読み込み完了");
        Object stageData = Resources.Load(path);

        if (stageData == null)
        {
            Debug.LogError("[FieldManager:LoadLanguageJson] " + path + " is not Json Data.");
            Application.Quit();
        }

        else
        {
            TextAsset data = Instantiate(stageData) as TextAsset;

            Dictionary<string,object> dict = (Dictionary<string,object>)Json.Deserialize(data.text);

            // Only keys named in the LocalizeKeys enum are copied. A key missing from the file is
            // logged and skipped, and extra keys in the file are ignored.
            string[] allKeyStrings = System.Enum.GetNames(typeof(LocalizeKeys));
            // Each load creates a new dictionary, so switching language drops the strings of the
            // previous file.
            Localizer.DicLanguageStrings = new Dictionary<string, string>();

            foreach (var key in allKeyStrings)
            {
                if (dict.ContainsKey(key))
                {
                    // Each value must be a JSON string, because the cast fails on any other type.
                    string temp = (string)dict[key];
                    Localizer.DicLanguageStrings.Add(key, temp);
                }
                else
                {
                    Debug.LogWarning("dicLang key = " + key + " is not there");
                }
            }

            if(LoadCompleteAction != null)
            {
                LoadCompleteAction();
            }
        }
    }
}
