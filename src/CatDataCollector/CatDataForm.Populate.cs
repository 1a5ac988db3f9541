using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;
using CatCommon;

namespace CatDataCollector
{
    public partial class CatDataForm : Form
    {
        private void OnOpenSelectionClick(object sender, EventArgs e)
        {
            // Dialog failures are logged and not shown, so the main form stays open.
            try
            {
                // The chooser is refilled every time before it opens.
                fieldChooser.Populate();

                DialogResult result = fieldChooser.ShowDialog();
            }
            catch (Exception exc)
            {
                CatCommon.ExceptionLog.ExceptionLog.Instance.Write("ExceptionSelectionWindow", exc);
            }
        }

        private void OnOpenSettingsClick(object sender, EventArgs e)
        {
            try
            {
                DialogResult result = dataFilter.ShowDialog();
            }
            catch (Exception exc)
            {
                CatCommon.ExceptionLog.ExceptionLog.Instance.Write("ExceptionHelpWindow", exc);
            }
        }

        private void OnOpenFilterClick(object sender, EventArgs e)
        {
            try
            {
                DialogResult result = options.ShowDialog();
            }
            catch (Exception exc)
            {
                CatCommon.ExceptionLog.ExceptionLog.Instance.Write("ExceptionAboutWindow", exc);
            }
        }


        /// <summary>
        /// Rebuilds the shared table from scratch: first the columns, then rows for each selected
        /// unit and date, up to the row limit.
        /// </summary>
        public void PopulateDataGrid()
        {
            try
            {
                CatCommon.CommonData.DateFormat DateFormat = CatCommon.CatRegistry.CatRegistry.Instance.GetDateFormat();
                CatCommon.CommonData.DepthFormat DepthFormat = CatCommon.CatRegistry.CatRegistry.Instance.GetDepthFormat();


                CatDataTable.CatDataTable.Instance.mDataTable.Clear();
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Clear();

                // The sort is cleared along with the columns because it may name columns from the
                // previous fill, which are rebuilt below.
                CatDataTable.CatDataTable.Instance.mDataTable.DefaultView.Sort = string.Empty;

                // Each column is keyed by the same name variable that later fills the row. A
                // column renamed here must be renamed in the row assignments too.
                DataColumn charserialNumberCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText01, typeof(string));
                DataColumn schemaDateCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText02, typeof(string));
                DataColumn titleCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText03, typeof(string));
                DataColumn plantNumberCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText04, typeof(string));
                DataColumn freeTextCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(freeTextColumn, typeof(string));
                // Only the date column is typed as DateTime; every other column holds strings.
                DataColumn dateCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(dateColumn, typeof(DateTime));
                DataColumn timeCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(descriptionColumn, typeof(string));
                DataColumn rtcUpdatedCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText08, typeof(string));
                DataColumn depthCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(labelColumn, typeof(string));
                DataColumn signalStrengthCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText10, typeof(string));
                DataColumn powerSignalCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText11, typeof(string));
                DataColumn radioSignalCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText12, typeof(string));
                DataColumn genny33SignalCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText13, typeof(string));
                DataColumn gennyHFSignalCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText14, typeof(string));
                DataColumn sensitivityControlCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText15, typeof(string));
                DataColumn operatingModeCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText16, typeof(string));
                DataColumn lineSondeDepthCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText17, typeof(string));
                DataColumn userStrikeAlertCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText18, typeof(string));
                DataColumn swingWarningCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText19, typeof(string));
                DataColumn strikeAlertWarningCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText20, typeof(string));
                DataColumn batteryStatusCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText21, typeof(string));
                DataColumn dopStatusCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText22, typeof(string));
                DataColumn overloadWarningCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText23, typeof(string));
                DataColumn bladeAngleCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText24, typeof(string));
                DataColumn paddleAngleCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText25, typeof(string));
                DataColumn powerAudioIndicatorCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText26, typeof(string));
                DataColumn radioAudioIndicatorCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText27, typeof(string));
                DataColumn genny33AudioIndicatorCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText28, typeof(string));
                DataColumn gennyHFAudioIndicatorCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText29, typeof(string));
                DataColumn register1Col = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText30, typeof(string));
                DataColumn register2Col = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText31, typeof(string));
                DataColumn register3Col = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText32, typeof(string));
                DataColumn register4Col = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText33, typeof(string));
                DataColumn dateGPSCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText34, typeof(string));
                DataColumn utcCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText35, typeof(string));
                DataColumn horizontalDilutionCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(accuracyColumn, typeof(string));
                DataColumn altitudeCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(altitudeColumn, typeof(string));
                DataColumn geoidIDCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText38, typeof(string));
                DataColumn dgpsTimeCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText39, typeof(string));
                DataColumn dgpsIDCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText40, typeof(string));
                DataColumn geoidUnitsCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText41, typeof(string));
                DataColumn gpsFixCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText42, typeof(string));
                DataColumn numberSatellitesCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText43, typeof(string));
                DataColumn altitudeUnitsCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText44, typeof(string));
                DataColumn latitudeCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText45, typeof(string));
                DataColumn longitudeCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(latitudeColumn, typeof(string));
                DataColumn timeReferenceCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText47, typeof(string));
                DataColumn headingCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(headingColumn, typeof(string));
                DataColumn groundSpeedCol = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(localizedText49, typeof(string));


                // These depth labels are looked up once here instead of once per record.
                string NoDepth = CatCommon.LanguageData.LanguageData.Instance.GetTagFromName("Locator", "No_Depth");
                string TooStrong = CatCommon.LanguageData.LanguageData.Instance.GetTagFromName("Locator", "Too_Strong");
                string Deeper = CatCommon.LanguageData.LanguageData.Instance.GetTagFromName("Locator", "Deeper_than");
                string GDP = CatCommon.LanguageData.LanguageData.Instance.GetTagFromName("Locator", "GDP");
                string Low = CatCommon.LanguageData.LanguageData.Instance.GetTagFromName("Locator", "Low_Signal");

                //timezones
                string recordTimeZone = string.Empty;
                CatCommon.CatRegistry.CatRegistry.Instance.GetTimeZone(ref recordTimeZone);

                TimeZoneInfo destinationTZ = TimeZoneInfo.Local;

                // The stored time zone is matched on its exact display name. If it is empty or
                // matches no system zone, the local zone set above stays in use.
                foreach (TimeZoneInfo info in TimeZoneInfo.GetSystemTimeZones())
                {
                    if (String.Compare(recordTimeZone, info.DisplayName) == 0)
                    {
                        destinationTZ = info;
                        break;
                    }
                }


                List<CatCommon.SelectionData.Selection> theSelections = new List<CatCommon.SelectionData.Selection>();
                CatCommon.SelectionData.SelectionData.Read(ref theSelections);

                string strText = string.Empty;
                string[] loggingFiles = CatCommon.CatLoggingData.CatData.Instance.LoggingData.SerialNumberFiles();

                int currentLoggingFile = 0;
                int totalLoggingFile = loggingFiles.Length;
                int unitCount = 0;

                foreach (string loggingFile in loggingFiles)
                {
                    currentLoggingFile++;

                    string innerFilename = Path.GetFileNameWithoutExtension(loggingFile);
                    // The serial number is cut from the file name without its extension:
                    // characters 3 and 4, a dash, then everything from index 5 on. For "XYZ12345"
                    // this gives "12-345". A name shorter than five characters throws here, which
                    // ends the whole fill through the outer catch.
                    string serialNumber = innerFilename.Substring(3, 2) + "-" + innerFilename.Substring(5, innerFilename.Length - 5);

                    strText = string.Format("{0} - file {1} of {2}", serialNumber, currentLoggingFile, totalLoggingFile);
                    waitForm.SetText(strText);

                    // Files whose serial number has no saved selection are skipped without being
                    // read.
                    CatCommon.SelectionData.Selection mySelection = theSelections.Find(sel => sel.Id == serialNumber);
                    if (mySelection != null)
                    {


                        bool success = CatCommon.CatLoggingData.CatData.Instance.ReadLoggingFile(loggingFile);

                        int i = 0;
                        int iCount = CatCommon.CatLoggingData.CatData.Instance.LoggingData.UnitLoggingData.Count;


                        foreach (CatCommon.CatLoggingData.UnitLoggingData unitLoggingData in CatCommon.CatLoggingData.CatData.Instance.LoggingData.UnitLoggingData)
                        {
                            i++;
                            // unitCount grows for every record scanned in a selected file,
                            // including null records and records outside the chosen dates. The
                            // 200000 limit can therefore be reached while the table holds fewer
                            // rows.
                            unitCount++;

                            // Progress text is refreshed only on every tenth record, so the wait
                            // form is not updated for each one.
                            if (i % 10 == 0)
                            {
                                strText = string.Format("{0} - file {1} of {2} - {3} of {4}", serialNumber, currentLoggingFile, totalLoggingFile, i, iCount);
                                waitForm.SetText(strText);
                            }

                            if (unitLoggingData != null)
                            {
                                // A record is kept if either its RTC date or its RTC time is
                                // valid, so one of the two may still be invalid past this point.
                                if ((unitLoggingData.LocatorData.DateRTC.IsValid() == true) ||
                                    (unitLoggingData.LocatorData.TimeRTC.IsValid() == true))
                                {
                                    // The GPS date gets its own column, separate from the
                                    // converted RTC date.
                                    CatCommon.CommonData.Date convertedRTCUTCDate = new CatCommon.CommonData.Date(unitLoggingData.GpsData.Day, unitLoggingData.GpsData.Month, (short)unitLoggingData.GpsData.Year);
                                    CatCommon.CommonData.Date convertedRTCDate = new CatCommon.CommonData.Date(unitLoggingData.LocatorData.DateRTC.Day, unitLoggingData.LocatorData.DateRTC.Month, unitLoggingData.LocatorData.DateRTC.Year);

                                    CatCommon.CommonData.Date newRTCDate = new CatCommon.CommonData.Date();
                                    CatCommon.CommonData.Time newRTCTime = new CatCommon.CommonData.Time();

                                    // The logged RTC date and time are converted from UTC into the
                                    // chosen zone before they are shown.
                                    CatCommon.Utilities.Utilities.ConvertUTCtoTZ(unitLoggingData.LocatorData.DateRTC, unitLoggingData.LocatorData.TimeRTC, destinationTZ, ref newRTCDate, ref newRTCTime);

                                    string rtcDateString = newRTCDate.ConvertDateToString(DateFormat);


                                    // Filtering uses the raw logged RTC date in year-month-day
                                    // form, taken before the time zone conversion. The Date column
                                    // shows the converted date, so a record near midnight can show
                                    // a date other than the one that was selected.
                                    if (mySelection.Dates.Contains(unitLoggingData.LocatorData.DateRTC.ConvertDateToString(CatCommon.CommonData.DateFormat.eYYYY_MM_DD)) == true)
                                    {

                                        DataRow dr = CatDataTable.CatDataTable.Instance.mDataTable.NewRow();
                                        dr[localizedText01] = serialNumber;
                                        dr[localizedText02] = unitLoggingData.Schema.ToString();
                                        dr[localizedText03] = unitLoggingData.UserData.Description;
                                        dr[localizedText04] = unitLoggingData.UserData.PlantNumber;
                                        dr[freeTextColumn] = unitLoggingData.UserData.FreeText;

                                        // An empty converted date leaves the cell as DBNull
                                        // instead of writing an empty string.
                                        if (string.IsNullOrEmpty(rtcDateString) == false)
                                        {
                                            dr[dateColumn] = new DateTime(newRTCDate.Year, newRTCDate.Month, newRTCDate.Day);
                                        }

                                        dr[descriptionColumn] = newRTCTime.AsString();
                                        dr[localizedText08] = unitLoggingData.LocatorData.RTCUpdated;

                                        // Depth values 0, 65535, 65534, 65533, 65532 and 19999 are
                                        // reserved codes shown as localized labels. Any other
                                        // value is a measured depth, padded to five digits before
                                        // conversion, so 123 becomes "00123".
                                        if ((unitLoggingData.LocatorData.Depth == 0) || (unitLoggingData.LocatorData.Depth == 65535))
                                            dr[labelColumn] = NoDepth;
                                        else if (unitLoggingData.LocatorData.Depth == 65534)
                                            dr[labelColumn] = TooStrong;
                                        else if (unitLoggingData.LocatorData.Depth == 65533)
                                            dr[labelColumn] = Deeper;
                                        else if (unitLoggingData.LocatorData.Depth == 65532)
                                            dr[labelColumn] = GDP;
                                        else if (unitLoggingData.LocatorData.Depth == 19999)
                                            dr[labelColumn] = Low;
                                        else
                                            dr[labelColumn] = CatCommon.CommonData.Depth.ConvertToDepthFormat(unitLoggingData.LocatorData.Depth.ToString("D5"), DepthFormat);

                                        dr[localizedText10] = (unitLoggingData.LocatorData.SignalStrength * 100.0f).ToString("000");
                                        dr[localizedText11] = (unitLoggingData.LocatorData.PowerSignal * 100.0f).ToString("000");
                                        dr[localizedText12] = (unitLoggingData.LocatorData.RadioSignal * 100.0f).ToString("000");
                                        dr[localizedText13] = (unitLoggingData.LocatorData.Genny33Signal * 100.0f).ToString("000");
                                        dr[localizedText14] = (unitLoggingData.LocatorData.GennyHFSignal * 100.0f).ToString("000");
                                        dr[localizedText15] = (unitLoggingData.LocatorData.SensitivityControl * 100.0f).ToString("00000");
                                        dr[localizedText16] = unitLoggingData.LocatorData.OperatingMode;
                                        dr[localizedText17] = unitLoggingData.LocatorData.LineSondeDepth;
                                        dr[localizedText18] = unitLoggingData.LocatorData.UserStrikeAlert;
                                        dr[localizedText19] = unitLoggingData.LocatorData.SwingWarningRaised;
                                        dr[localizedText20] = unitLoggingData.LocatorData.StrikeAlertWarningRaised;
                                        dr[localizedText21] = unitLoggingData.LocatorData.BatteryStatus;
                                        dr[localizedText22] = unitLoggingData.LocatorData.DOPStatus;
                                        dr[localizedText23] = unitLoggingData.LocatorData.OverloadWarning;
                                        dr[localizedText24] = unitLoggingData.LocatorData.BladeAngle;
                                        dr[localizedText25] = unitLoggingData.LocatorData.PaddleAngle;
                                        dr[localizedText26] = unitLoggingData.LocatorData.PowerAudioIndicator;
                                        dr[localizedText27] = unitLoggingData.LocatorData.RadioAudioIndicator;
                                        dr[localizedText28] = unitLoggingData.LocatorData.Genny33AudioIndicator;
                                        dr[localizedText29] = unitLoggingData.LocatorData.GennyHFAudioIndicator;
                                        dr[localizedText30] = unitLoggingData.LocatorData.Register1.ToString();
                                        dr[localizedText31] = unitLoggingData.LocatorData.Register2.ToString();
                                        dr[localizedText32] = unitLoggingData.LocatorData.Register3.ToString();
                                        dr[localizedText33] = unitLoggingData.LocatorData.Register4.ToString();

                                        rtcDateString = convertedRTCUTCDate.ConvertDateToString(DateFormat);
                                        if (string.IsNullOrEmpty(rtcDateString) == false)
                                        {
                                            dr[localizedText34] = rtcDateString;
                                        }

                                        dr[localizedText35] = unitLoggingData.GpsData.UTC.ToString("D");
                                        dr[accuracyColumn] = unitLoggingData.GpsData.HorizontalDilution.ToString("D");
                                        dr[altitudeColumn] = unitLoggingData.GpsData.Altitude.ToString("D");
                                        dr[localizedText38] = unitLoggingData.GpsData.GeoID.ToString("D");
                                        dr[localizedText39] = unitLoggingData.GpsData.DGPSTime;
                                        dr[localizedText40] = unitLoggingData.GpsData.DGPSID;
                                        dr[localizedText41] = (CatCommon.CatLoggingData.eGeoidUnits)unitLoggingData.GpsData.GeoIDUnits;

                                        dr[localizedText42] = (CatCommon.CatLoggingData.eGpsFix)unitLoggingData.GpsData.GPSFix;
                                        dr[localizedText43] = unitLoggingData.GpsData.NumberSatellites;

                                        dr[localizedText44] = ToAltitudeUnits(unitLoggingData.GpsData.AltitudeUnits);

                                        dr[localizedText45] = unitLoggingData.GpsData.Latitude.ToString("0.000000");
                                        dr[latitudeColumn] = unitLoggingData.GpsData.Longitude.ToString("0.000000");

                                        dr[localizedText47] = (CatCommon.CatLoggingData.eTimeReference)unitLoggingData.GpsData.TimeReference;


                                        dr[headingColumn] = unitLoggingData.GpsData.Heading.ToString("D");
                                        dr[localizedText49] = unitLoggingData.GpsData.GroundSpeed.ToString("D");

                                        CatDataTable.CatDataTable.Instance.mDataTable.Rows.Add(dr);

                                        // This leaves only the record loop. The check after the
                                        // file loop body then shows the warning and stops reading
                                        // any further files.
                                        if (unitCount >= 200000)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // This runs after every file, selected or not, once the limit is reached. The
                    // message box blocks until it is dismissed.
                    if (unitCount >= 200000)
                    {
                        string caption = CatCommon.LanguageData.LanguageData.Instance.GetTagFromName("CommonStrings", "CommonMsgBoxWarning");
                        string messageBoxText = CatCommon.LanguageData.LanguageData.Instance.GetTagFromName("Locator", "Row_Limit_Exceeded");
                        System.Windows.Forms.MessageBoxButtons button = MessageBoxButtons.OK;
                        System.Windows.Forms.MessageBoxIcon icon = MessageBoxIcon.Hand;

                        DialogResult result = MessageBox.Show(messageBoxText, caption, button, icon);
                        break;
                    }
                }

                // Field selection is applied only after all rows are added, and the row and column
                // counts are taken after it runs.
                ApplyFieldSelection();

                CatDataTable.CatDataTable.Instance.mRows = CatDataTable.CatDataTable.Instance.mDataTable.Rows.Count;
                CatDataTable.CatDataTable.Instance.mColumns = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Count;

            }
            catch (Exception exc)
            {
                // Any failure ends the fill. Columns and rows already added stay in the shared
                // table.
                CatCommon.ExceptionLog.ExceptionLog.Instance.Write("ExceptionUpdateDataTable", exc);

            }
        }
    }
}
