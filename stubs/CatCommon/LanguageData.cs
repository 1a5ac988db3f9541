// Stand-in for CatCommon's LanguageData (the maker's shared library, not to be had).
namespace CatCommon.LanguageData
{
    /// <summary>
    /// No translation is shipped: every tag gives the program's own text back.
    /// </summary>
    public class LanguageData
    {
        private static readonly LanguageData sInstance = new LanguageData();

        public static LanguageData Instance
        {
            get { return sInstance; }
        }

        public string GetTagFromName(string szTag, string szText)
        {
            return szText;
        }
    }
}
