// Stand-in for CatCommon's CatRegistry (the maker's shared library, not to be had).
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using CatCommon.CommonData;

namespace CatCommon.CatRegistry
{
    /// <summary>
    /// Settings kept in the registry under HKEY_CURRENT_USER\Software\CatCommon. Each getter gives
    /// the stored value, or its default when none is stored.
    /// </summary>
    public class CatRegistry
    {
        public const string KeyName = @"Software\CatCommon";

        /// <summary>
        /// The KML settings the export reads, with their defaults, in the order the KML options
        /// form shows them. Scales are in tenths, colour channels 0 to 255.
        /// </summary>
        public static readonly KeyValuePair<string, string>[] KmlDefaults =
        {
            new KeyValuePair<string, string>("KmlLabelFormat", "<None>"),
            new KeyValuePair<string, string>("KmlFilterDataLogs", "False"),
            new KeyValuePair<string, string>("KmlFilterSample", "1"),
            new KeyValuePair<string, string>("KmlFilterSatellites", "4"),
            new KeyValuePair<string, string>("KmlFilterPrecision", "10"),
            new KeyValuePair<string, string>("KmlSpecialField", "None"),
            new KeyValuePair<string, string>("KmlDisplayLine", "True"),
            new KeyValuePair<string, string>("KmlLineWidth", "2"),
            new KeyValuePair<string, string>("KmlIconPath", "placemark.png"),
            new KeyValuePair<string, string>("KmlIconScale", "10"),
            new KeyValuePair<string, string>("KmlSpecialPath", "special.png"),
            new KeyValuePair<string, string>("KmlSpecialScale", "12"),
            new KeyValuePair<string, string>("KmlLabelScale", "8"),
            new KeyValuePair<string, string>("KmlLabelColourOpacity", "255"),
            new KeyValuePair<string, string>("KmlIconColourNormalRed", "0"),
            new KeyValuePair<string, string>("KmlIconColourNormalGreen", "255"),
            new KeyValuePair<string, string>("KmlIconColourNormalBlue", "0"),
            new KeyValuePair<string, string>("KmlIconColourHighlightRed", "255"),
            new KeyValuePair<string, string>("KmlIconColourHighlightGreen", "0"),
            new KeyValuePair<string, string>("KmlIconColourHighlightBlue", "0"),
            new KeyValuePair<string, string>("KmlSpecialColourNormalRed", "0"),
            new KeyValuePair<string, string>("KmlSpecialColourNormalGreen", "0"),
            new KeyValuePair<string, string>("KmlSpecialColourNormalBlue", "255"),
            new KeyValuePair<string, string>("KmlSpecialColourHighlightRed", "255"),
            new KeyValuePair<string, string>("KmlSpecialColourHighlightGreen", "255"),
            new KeyValuePair<string, string>("KmlSpecialColourHighlightBlue", "0"),
            new KeyValuePair<string, string>("KmlLabelColourNormalRed", "255"),
            new KeyValuePair<string, string>("KmlLabelColourNormalGreen", "255"),
            new KeyValuePair<string, string>("KmlLabelColourNormalBlue", "255"),
            new KeyValuePair<string, string>("KmlLabelColourHighlightRed", "255"),
            new KeyValuePair<string, string>("KmlLabelColourHighlightGreen", "255"),
            new KeyValuePair<string, string>("KmlLabelColourHighlightBlue", "0"),
            new KeyValuePair<string, string>("KmlLineColourRed", "255"),
            new KeyValuePair<string, string>("KmlLineColourGreen", "255"),
            new KeyValuePair<string, string>("KmlLineColourBlue", "0"),
        };

        private static readonly CatRegistry sInstance = new CatRegistry();

        public static CatRegistry Instance
        {
            get { return sInstance; }
        }

        /// <summary>
        /// The stored value of a setting, or the default given.
        /// </summary>
        public string GetValue(string szName, string szDefault)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName))
            {
                return Convert.ToString(key.GetValue(szName, szDefault));
            }
        }

        public bool SetValue(string szName, string szValue)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName))
            {
                key.SetValue(szName, szValue);
            }
            return true;
        }

        private bool GetKml(string szName, ref string szValue)
        {
            szValue = GetValue(szName, Array.Find(KmlDefaults, pair => pair.Key == szName).Value);
            return true;
        }

        /// <summary>
        /// The folder of the logging files and the program's data; by default the Data folder
        /// beside the executable. It always ends with a separator.
        /// </summary>
        public bool GetDataFolder(ref string szFolder)
        {
            szFolder = GetValue("DataFolder", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"));
            if (!szFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                szFolder += Path.DirectorySeparatorChar;
            }
            return true;
        }

        public bool GetDateFormat(ref string szTag)
        {
            szTag = GetValue("DateFormat", "YYMD");
            return true;
        }

        public DateFormat GetDateFormat()
        {
            string szTag = string.Empty;
            GetDateFormat(ref szTag);
            return Date.GetFormat(szTag);
        }

        public bool SetDateFormat(string szTag)
        {
            return SetValue("DateFormat", szTag);
        }

        public bool GetDepthFormat(ref string szTag)
        {
            szTag = GetValue("DepthFormat", "Meter");
            return true;
        }

        public DepthFormat GetDepthFormat()
        {
            string szTag = string.Empty;
            GetDepthFormat(ref szTag);
            return Depth.GetFormat(szTag);
        }

        public bool SetDepthFormat(string szTag)
        {
            return SetValue("DepthFormat", szTag);
        }

        /// <summary>
        /// The display name of the chosen time zone. By default, the local zone's, or where the
        /// system's list lacks it, the first zone of the list with the local offsets in winter and
        /// summer, so that the options form finds it.
        /// </summary>
        public bool GetTimeZone(ref string szTimeZone)
        {
            TimeZoneInfo local = TimeZoneInfo.Local;
            DateTime winter = new DateTime(DateTime.Now.Year, 1, 15);
            DateTime summer = new DateTime(DateTime.Now.Year, 7, 15);
            string szDefault = local.DisplayName;
            foreach (TimeZoneInfo info in TimeZoneInfo.GetSystemTimeZones())
            {
                if (info.DisplayName == local.DisplayName ||
                    (info.GetUtcOffset(winter) == local.GetUtcOffset(winter) && info.GetUtcOffset(summer) == local.GetUtcOffset(summer)))
                {
                    szDefault = info.DisplayName;
                    break;
                }
            }
            szTimeZone = GetValue("TimeZone", szDefault);
            return true;
        }

        public bool SetTimeZone(string szTimeZone)
        {
            return SetValue("TimeZone", szTimeZone);
        }

        public bool GetKmlLabelFormat(ref string szValue) { return GetKml("KmlLabelFormat", ref szValue); }
        public bool GetKmlFilterDataLogs(ref string szValue) { return GetKml("KmlFilterDataLogs", ref szValue); }
        public bool GetKmlFilterSample(ref string szValue) { return GetKml("KmlFilterSample", ref szValue); }
        public bool GetKmlFilterSatellites(ref string szValue) { return GetKml("KmlFilterSatellites", ref szValue); }
        public bool GetKmlFilterPrecision(ref string szValue) { return GetKml("KmlFilterPrecision", ref szValue); }
        public bool GetKmlSpecialField(ref string szValue) { return GetKml("KmlSpecialField", ref szValue); }
        public bool GetKmlDisplayLine(ref string szValue) { return GetKml("KmlDisplayLine", ref szValue); }
        public bool GetKmlLineWidth(ref string szValue) { return GetKml("KmlLineWidth", ref szValue); }
        public bool GetKmlIconPath(ref string szValue) { return GetKml("KmlIconPath", ref szValue); }
        public bool GetKmlIconScale(ref string szValue) { return GetKml("KmlIconScale", ref szValue); }
        public bool GetKmlSpecialPath(ref string szValue) { return GetKml("KmlSpecialPath", ref szValue); }
        public bool GetKmlSpecialScale(ref string szValue) { return GetKml("KmlSpecialScale", ref szValue); }
        public bool GetKmlLabelScale(ref string szValue) { return GetKml("KmlLabelScale", ref szValue); }
        public bool GetKmlLabelColourOpacity(ref string szValue) { return GetKml("KmlLabelColourOpacity", ref szValue); }
        public bool GetKmlIconColourNormalRed(ref string szValue) { return GetKml("KmlIconColourNormalRed", ref szValue); }
        public bool GetKmlIconColourNormalGreen(ref string szValue) { return GetKml("KmlIconColourNormalGreen", ref szValue); }
        public bool GetKmlIconColourNormalBlue(ref string szValue) { return GetKml("KmlIconColourNormalBlue", ref szValue); }
        public bool GetKmlIconColourHighlightRed(ref string szValue) { return GetKml("KmlIconColourHighlightRed", ref szValue); }
        public bool GetKmlIconColourHighlightGreen(ref string szValue) { return GetKml("KmlIconColourHighlightGreen", ref szValue); }
        public bool GetKmlIconColourHighlightBlue(ref string szValue) { return GetKml("KmlIconColourHighlightBlue", ref szValue); }
        public bool GetKmlSpecialColourNormalRed(ref string szValue) { return GetKml("KmlSpecialColourNormalRed", ref szValue); }
        public bool GetKmlSpecialColourNormalGreen(ref string szValue) { return GetKml("KmlSpecialColourNormalGreen", ref szValue); }
        public bool GetKmlSpecialColourNormalBlue(ref string szValue) { return GetKml("KmlSpecialColourNormalBlue", ref szValue); }
        public bool GetKmlSpecialColourHighlightRed(ref string szValue) { return GetKml("KmlSpecialColourHighlightRed", ref szValue); }
        public bool GetKmlSpecialColourHighlightGreen(ref string szValue) { return GetKml("KmlSpecialColourHighlightGreen", ref szValue); }
        public bool GetKmlSpecialColourHighlightBlue(ref string szValue) { return GetKml("KmlSpecialColourHighlightBlue", ref szValue); }
        public bool GetKmlLabelColourNormalRed(ref string szValue) { return GetKml("KmlLabelColourNormalRed", ref szValue); }
        public bool GetKmlLabelColourNormalGreen(ref string szValue) { return GetKml("KmlLabelColourNormalGreen", ref szValue); }
        public bool GetKmlLabelColourNormalBlue(ref string szValue) { return GetKml("KmlLabelColourNormalBlue", ref szValue); }
        public bool GetKmlLabelColourHighlightRed(ref string szValue) { return GetKml("KmlLabelColourHighlightRed", ref szValue); }
        public bool GetKmlLabelColourHighlightGreen(ref string szValue) { return GetKml("KmlLabelColourHighlightGreen", ref szValue); }
        public bool GetKmlLabelColourHighlightBlue(ref string szValue) { return GetKml("KmlLabelColourHighlightBlue", ref szValue); }
        public bool GetKmlLineColourRed(ref string szValue) { return GetKml("KmlLineColourRed", ref szValue); }
        public bool GetKmlLineColourGreen(ref string szValue) { return GetKml("KmlLineColourGreen", ref szValue); }
        public bool GetKmlLineColourBlue(ref string szValue) { return GetKml("KmlLineColourBlue", ref szValue); }
    }
}
