// Stand-in for CatCommon's CommonData (the maker's shared library, not to be had).
using System;
using System.Globalization;

namespace CatCommon.CommonData
{
    /// <summary>
    /// The date formats the options form offers, one per tag, in the order of Date's tags.
    /// </summary>
    public enum DateFormat
    {
        eYYYY_MM_DD,
        eYYYY_MM_DD_Locale,
        eDD_MM_YYYY,
        eDD_MM_YYYY_Locale,
        eMM_DD_YYYY,
        eMM_DD_YYYY_Locale,
        eYYYY_MM_DD_Hyphen
    }

    /// <summary>
    /// The depth units the options form offers, one per tag, in the order of Depth's tags.
    /// </summary>
    public enum DepthFormat
    {
        eMeter,
        eMeterLocale,
        eFeet,
        eFeetLocale
    }

    public class Date
    {
        private static readonly string[] sTags = { "YYMD", "YYMD_Locale", "DMY", "DMY_Locale", "MDY", "MDY_Locale", "YYMD_Hyphen" };
        private static readonly string[] sPatterns = { "yyyy/MM/dd", "yyyy/MM/dd", "dd/MM/yyyy", "dd/MM/yyyy", "MM/dd/yyyy", "MM/dd/yyyy", "yyyy-MM-dd" };

        public Date()
        {
        }

        public Date(short nDay, short nMonth, short nYear)
        {
            Day = nDay;
            Month = nMonth;
            Year = nYear;
        }

        public short Day { get; set; }

        public short Month { get; set; }

        public short Year { get; set; }

        /// <summary>
        /// The format of a tag; an unknown tag gives year/month/day.
        /// </summary>
        public static DateFormat GetFormat(string szTag)
        {
            int nIndex = Array.IndexOf(sTags, szTag);
            return nIndex < 0 ? DateFormat.eYYYY_MM_DD : (DateFormat)nIndex;
        }

        public bool IsValid()
        {
            return Year >= 1 && Year <= 9999 && Month >= 1 && Month <= 12 && Day >= 1 && Day <= DateTime.DaysInMonth(Year, Month);
        }

        /// <summary>
        /// The date in the given format, or empty when it is not valid. The local formats take the
        /// machine's date separator.
        /// </summary>
        public string ConvertDateToString(DateFormat eFormat)
        {
            if (!IsValid())
            {
                return string.Empty;
            }
            return new DateTime(Year, Month, Day).ToString(sPatterns[(int)eFormat], Culture(eFormat));
        }

        /// <summary>
        /// Reads a date in the given format, or any date text of the machine's culture, such as a
        /// date cell's value. Returns false and leaves the date as it was when neither fits.
        /// </summary>
        public bool ConvertStringToDate(string szDate, DateFormat eFormat)
        {
            DateTime value;
            if (!DateTime.TryParseExact(szDate.Trim(), sPatterns[(int)eFormat], Culture(eFormat), DateTimeStyles.None, out value) &&
                !DateTime.TryParse(szDate, CultureInfo.CurrentCulture, DateTimeStyles.None, out value))
            {
                return false;
            }
            Day = (short)value.Day;
            Month = (short)value.Month;
            Year = (short)value.Year;
            return true;
        }

        private static CultureInfo Culture(DateFormat eFormat)
        {
            return eFormat.ToString().EndsWith("_Locale") ? CultureInfo.CurrentCulture : CultureInfo.InvariantCulture;
        }
    }

    public class Time
    {
        public Time()
        {
        }

        public Time(byte nHours, byte nMinutes, byte nSeconds)
        {
            Hours = nHours;
            Minutes = nMinutes;
            Seconds = nSeconds;
        }

        public byte Hours { get; set; }

        public byte Minutes { get; set; }

        public byte Seconds { get; set; }

        public bool IsValid()
        {
            return Hours < 24 && Minutes < 60 && Seconds < 60;
        }

        public string AsString()
        {
            return string.Format("{0:00}:{1:00}:{2:00}", Hours, Minutes, Seconds);
        }
    }

    public static class Depth
    {
        private static readonly string[] sTags = { "Meter", "MeterLocale", "Feet", "FeetLocale" };

        /// <summary>
        /// The depth unit of a tag; an unknown tag gives metres.
        /// </summary>
        public static DepthFormat GetFormat(string szTag)
        {
            int nIndex = Array.IndexOf(sTags, szTag);
            return nIndex < 0 ? DepthFormat.eMeter : (DepthFormat)nIndex;
        }

        /// <summary>
        /// A logged depth is five digits of millimetres ("01230" is 1.23 m). It is shown in metres
        /// or feet with two decimals; the local formats take the machine's decimal separator.
        /// </summary>
        public static string ConvertToDepthFormat(string szDepth, DepthFormat eFormat)
        {
            double dMetres = int.Parse(szDepth, CultureInfo.InvariantCulture) / 1000.0;
            bool bFeet = eFormat == DepthFormat.eFeet || eFormat == DepthFormat.eFeetLocale;
            CultureInfo culture = (eFormat == DepthFormat.eMeterLocale || eFormat == DepthFormat.eFeetLocale) ? CultureInfo.CurrentCulture : CultureInfo.InvariantCulture;
            return bFeet ? (dMetres / 0.3048).ToString("0.00", culture) + " ft" : dMetres.ToString("0.00", culture) + " m";
        }
    }
}
