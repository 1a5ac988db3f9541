// Stand-in for CatCommon's CatLoggingData (the maker's shared library, not to be had).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using CatCommon.CommonData;

namespace CatCommon.CatLoggingData
{
    public enum eGeoidUnits
    {
        Metres,
        Feet
    }

    /// <summary>
    /// The GPS fix of a record; the export matches these names.
    /// </summary>
    public enum eGpsFix
    {
        NoFix,
        GPS,
        DGPS
    }

    public enum eTimeReference
    {
        UTC,
        Local
    }

    public class UserData
    {
        public string Description = string.Empty;
        public string PlantNumber = string.Empty;
        public string FreeText = string.Empty;
    }

    /// <summary>
    /// What the locator logged. The RTC date and time are UTC; the signals run from 0 to 1; the
    /// depth is in millimetres, 0, 19999 and 65532 to 65535 being reserved codes.
    /// </summary>
    public class LocatorData
    {
        public Date DateRTC = new Date();
        public Time TimeRTC = new Time();
        public bool RTCUpdated;
        public ushort Depth;
        public float SignalStrength;
        public float PowerSignal;
        public float RadioSignal;
        public float Genny33Signal;
        public float GennyHFSignal;
        public float SensitivityControl;
        public byte OperatingMode;
        public byte LineSondeDepth;
        public bool UserStrikeAlert;
        public bool SwingWarningRaised;
        public bool StrikeAlertWarningRaised;
        public byte BatteryStatus;
        public byte DOPStatus;
        public bool OverloadWarning;
        public short BladeAngle;
        public short PaddleAngle;
        public bool PowerAudioIndicator;
        public bool RadioAudioIndicator;
        public bool Genny33AudioIndicator;
        public bool GennyHFAudioIndicator;
        public uint Register1;
        public uint Register2;
        public uint Register3;
        public uint Register4;
    }

    /// <summary>
    /// What the GPS receiver gave with the record.
    /// </summary>
    public class GpsData
    {
        public byte Day;
        public byte Month;
        public ushort Year;
        public int UTC;
        public int HorizontalDilution;
        public int Altitude;
        public int GeoID;
        public int DGPSTime;
        public int DGPSID;
        public uint GeoIDUnits;
        public uint GPSFix;
        public byte NumberSatellites;
        public uint AltitudeUnits;
        public double Latitude;
        public double Longitude;
        public uint TimeReference;
        public int Heading;
        public int GroundSpeed;
    }

    public class UnitLoggingData
    {
        public int Schema;
        public UserData UserData = new UserData();
        public LocatorData LocatorData = new LocatorData();
        public GpsData GpsData = new GpsData();
    }

    /// <summary>
    /// A unit's logging file: LOG and the serial number's digits, .xml, in the data folder, so
    /// unit 12-345 logs to LOG12345.xml.
    /// </summary>
    public class CatLoggingData
    {
        private static readonly XmlSerializer sSerializer = new XmlSerializer(typeof(CatLoggingData));

        public List<UnitLoggingData> UnitLoggingData = new List<UnitLoggingData>();

        private static string DataFolder()
        {
            string szFolder = string.Empty;
            CatRegistry.CatRegistry.Instance.GetDataFolder(ref szFolder);
            return szFolder;
        }

        /// <summary>
        /// The logging files of the data folder, in name order.
        /// </summary>
        public string[] SerialNumberFiles()
        {
            string[] files = Directory.Exists(DataFolder()) ? Directory.GetFiles(DataFolder(), "LOG*.xml") : new string[0];
            Array.Sort(files, StringComparer.Ordinal);
            return files;
        }

        public static string FileName(string szSerialNumber)
        {
            return DataFolder() + "LOG" + szSerialNumber.Replace("-", string.Empty) + ".xml";
        }

        /// <summary>
        /// Reads a logging file; a missing file gives no records and false.
        /// </summary>
        public static bool Read(string szFile, ref CatLoggingData data)
        {
            data = new CatLoggingData();
            if (!File.Exists(szFile))
            {
                return false;
            }
            using (FileStream stream = File.OpenRead(szFile))
            {
                data = (CatLoggingData)sSerializer.Deserialize(stream);
            }
            return true;
        }

        public bool Write(string szFile)
        {
            using (FileStream stream = File.Create(szFile))
            {
                sSerializer.Serialize(stream, this);
            }
            return true;
        }

        /// <summary>
        /// Sets the reference, plant number and free text of the records whose UTC date and time
        /// ("hh:mm:ss") are in the list; every other record stays as it is.
        /// </summary>
        public void UpdateLogReference(List<Tuple<Date, string>> dateTimeLogs, string szReference, string szPlantNumber, string szFreeText)
        {
            foreach (UnitLoggingData record in UnitLoggingData)
            {
                if (record != null && dateTimeLogs.Exists(log =>
                    log.Item1.ConvertDateToString(DateFormat.eYYYY_MM_DD) == record.LocatorData.DateRTC.ConvertDateToString(DateFormat.eYYYY_MM_DD) &&
                    log.Item2 == record.LocatorData.TimeRTC.AsString()))
                {
                    record.UserData.Description = szReference;
                    record.UserData.PlantNumber = szPlantNumber;
                    record.UserData.FreeText = szFreeText;
                }
            }
        }
    }

    /// <summary>
    /// The logging file last read.
    /// </summary>
    public class CatData
    {
        private static readonly CatData sInstance = new CatData();

        public CatLoggingData LoggingData = new CatLoggingData();

        public static CatData Instance
        {
            get { return sInstance; }
        }

        public bool ReadLoggingFile(string szFile)
        {
            return CatLoggingData.Read(szFile, ref LoggingData);
        }
    }
}
