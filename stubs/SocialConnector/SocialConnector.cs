// Stand-in for the SocialConnector share plugin (share stand-in: keeps what it is given; no share sheet).
namespace SocialConnector
{
    public class SocialConnector
    {
        /// <summary>Stand-in only: the last share's text, address and image path; null before any.</summary>
        public static string LastText;
        public static string LastUrl;
        public static string LastImagePath;
        /// <summary>Stand-in only: shares since the world was reset.</summary>
        public static int ShareCount;

        static SocialConnector()
        {
            UnityEngine.Engine.Resetting += () =>
            {
                LastText = null;
                LastUrl = null;
                LastImagePath = null;
                ShareCount = 0;
            };
        }

        public static void Share(string text, string url, string textureUrl)
        {
            LastText = text;
            LastUrl = url;
            LastImagePath = textureUrl;
            ShareCount++;
        }
    }
}
