// Stand-in for Unity's UnityEngine.TextAsset and Font (engine stand-in; a text file's contents, a font handle).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text) { this.text = text; }
    }

    public class Font : Object
    {
    }
}
