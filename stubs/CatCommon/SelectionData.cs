// Stand-in for CatCommon's SelectionData (the maker's shared library, not to be had).
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace CatCommon.SelectionData
{
    /// <summary>
    /// A unit chosen for display, by serial number, with the dates chosen of it (year/month/day).
    /// </summary>
    public class Selection
    {
        public string Id = string.Empty;
        public List<string> Dates = new List<string>();
    }

    /// <summary>
    /// The saved selection, kept as Selection.xml in the data folder.
    /// </summary>
    public static class SelectionData
    {
        private static readonly XmlSerializer sSerializer = new XmlSerializer(typeof(List<Selection>));

        private static string FileName()
        {
            string szFolder = string.Empty;
            CatRegistry.CatRegistry.Instance.GetDataFolder(ref szFolder);
            return szFolder + "Selection.xml";
        }

        /// <summary>
        /// Fills the list with the saved selection; false, with the list left empty, when there is
        /// none.
        /// </summary>
        public static bool Read(ref List<Selection> selections)
        {
            selections.Clear();
            if (!File.Exists(FileName()))
            {
                return false;
            }
            using (FileStream stream = File.OpenRead(FileName()))
            {
                selections.AddRange((List<Selection>)sSerializer.Deserialize(stream));
            }
            return true;
        }

        public static bool Write(List<Selection> selections)
        {
            using (FileStream stream = File.Create(FileName()))
            {
                sSerializer.Serialize(stream, selections);
            }
            return true;
        }
    }
}
