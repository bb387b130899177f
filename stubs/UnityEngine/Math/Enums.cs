// Stand-in for Unity's enums RuntimePlatform, SystemLanguage, KeyCode and TextureFormat (the members used).
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum SystemLanguage
    {
        English = 10,
        Japanese = 22,
    }

    public enum KeyCode
    {
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5,
    }
}
