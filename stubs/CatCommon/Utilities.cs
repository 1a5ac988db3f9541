// Stand-in for CatCommon's Utilities (the maker's shared library, not to be had).
using System;
using System.Windows.Forms;
using CatCommon.CommonData;

namespace CatCommon.Utilities
{
    public static class Utilities
    {
        /// <summary>
        /// Converts a UTC date and time into the given zone. Returns false, copying them as they
        /// are, when either is not valid.
        /// </summary>
        public static bool ConvertUTCtoTZ(Date date, Time time, TimeZoneInfo zone, ref Date newDate, ref Time newTime)
        {
            return Convert(date, time, ref newDate, ref newTime, value => TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(value, DateTimeKind.Utc), zone));
        }

        /// <summary>
        /// Converts a date and time of the given zone into UTC.
        /// </summary>
        public static bool ConvertTZtoUTC(Date date, Time time, TimeZoneInfo zone, ref Date newDate, ref Time newTime)
        {
            return Convert(date, time, ref newDate, ref newTime, value => TimeZoneInfo.ConvertTimeToUtc(value, zone));
        }

        private static bool Convert(Date date, Time time, ref Date newDate, ref Time newTime, Func<DateTime, DateTime> convert)
        {
            if (!date.IsValid() || !time.IsValid())
            {
                newDate = new Date(date.Day, date.Month, date.Year);
                newTime = new Time(time.Hours, time.Minutes, time.Seconds);
                return false;
            }
            DateTime value = convert(new DateTime(date.Year, date.Month, date.Day, time.Hours, time.Minutes, time.Seconds, DateTimeKind.Unspecified));
            newDate = new Date((short)value.Day, (short)value.Month, (short)value.Year);
            newTime = new Time((byte)value.Hour, (byte)value.Minute, (byte)value.Second);
            return true;
        }

        /// <summary>
        /// Plain stand-in: there is no help viewer here, so the topic asked for is shown.
        /// </summary>
        public static void LaunchHelp(string szTopic)
        {
            MessageBox.Show("Help topic: " + szTopic, "Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
