/*
 * Rebuilds the shared singleton data table from the logging files and shows the dialogs that shape
 * that table. PopulateDataGrid clears the table and re-adds a fixed column set. It walks every
 * serial-number logging file, skips units whose serial or RTC date is not in the saved selection,
 * and adds one row per remaining unit. Both the RTC date/time shown and the GPS fields are
 * formatted using the registry's date, depth and time-zone settings. Each handler catches every
 * exception and writes it to the exception log, so a failure never propagates to the caller.
 */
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
        /// <summary>
        /// Refreshes the field chooser's contents before showing it modally, so the dialog reflects
        /// the current state each time it opens.
        /// </summary>
        private void OnOpenFieldChooserClick(object sender, EventArgs e)
        {
            try
            {
                fieldChooser.Populate();

                fieldChooser.ShowDialog();
            }
            catch (Exception exc)
            {
                // The exception is logged and swallowed; the form stays open and no message is
                // shown to the user.
                CatCommon.ExceptionLog.ExceptionLog.Instance.Write("ExceptionSelectionWindow", exc);
            }
        }

        /// <summary>
        /// Shows the data filter dialog modally; any exception is logged under its own tag and not
        /// rethrown.
        /// </summary>
        private void OnOpenDataFilterClick(object sender, EventArgs e)
        {
            try
            {
                dataFilter.ShowDialog();
            }
            catch (Exception exc)
            {
                CatCommon.ExceptionLog.ExceptionLog.Instance.Write("ExceptionHelpWindow", exc);
            }
        }

        /// <summary>
        /// Shows the options dialog modally; exceptions are logged and swallowed like the other
        /// handlers.
        /// </summary>
        private void OnOpenOptionsClick(object sender, EventArgs e)
        {
            try
            {
                options.ShowDialog();
            }
            catch (Exception exc)
            {
                CatCommon.ExceptionLog.ExceptionLog.Instance.Write("ExceptionAboutWindow", exc);
            }
        }


        /// <summary>
        /// Rebuilds the singleton table from scratch on every call and reports progress through
        /// waitForm as files and units are read. Any exception aborts the rest of the load but
        /// keeps the rows added so far, and mRows/mColumns are then left at their previous values.
        /// </summary>
        public void PopulateDataGrid()
        {
            try
            {
                // Read once up front so every row in this pass uses the same date and depth
                // formatting even if the registry changes mid-load.
                CatCommon.CommonData.DateFormat DateFormat = CatCommon.CatRegistry.CatRegistry.Instance.GetDateFormat();
                CatCommon.CommonData.DepthFormat DepthFormat = CatCommon.CatRegistry.CatRegistry.Instance.GetDepthFormat();


                // Rows are cleared before the columns, so the table is empty by the time its
                // schema is dropped and rebuilt below.
                CatDataTable.CatDataTable.Instance.mDataTable.Clear();
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Clear();

                // Resets the default view's sort so the view does not keep sorting by a column
                // that has just been removed and is re-added below.
                CatDataTable.CatDataTable.Instance.mDataTable.DefaultView.Sort = string.Empty;

                // Columns are added in this fixed order, which sets the table's column order.
                // Every column is a string except the date column, which holds DateTime values.
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(serialNumberColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(schemaColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(descriptionColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(plantNumberColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(freeTextColumn, typeof(string));
                // Typed as DateTime, unlike the rest, so the grid can sort this column
                // chronologically rather than as text.
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(dateColumn, typeof(DateTime));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(timeColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(rtcUpdatedColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(depthColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(signalStrengthColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(powerSignalColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(radioSignalColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(genny33SignalColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(gennyHFSignalColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(sensitivityControlColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(operatingModeColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(lineSondeDepthColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(userStrikeAlertColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(swingWarningColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(strikeAlertWarningColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(batteryStatusColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(dopStatusColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(overloadWarningColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(bladeAngleColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(paddleAngleColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(powerAudioIndicatorColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(radioAudioIndicatorColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(genny33AudioIndicatorColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(gennyHFAudioIndicatorColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(register1Column, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(register2Column, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(register3Column, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(register4Column, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(gpsDateColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(utcColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(accuracyColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(altitudeColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(geoidIdColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(dgpsTimeColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(dgpsIdColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(geoidUnitsColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(gpsFixColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(numberSatellitesColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(altitudeUnitsColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(latitudeColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(longitudeColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(timeReferenceColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(headingColumn, typeof(string));
                CatDataTable.CatDataTable.Instance.mDataTable.Columns.Add(groundSpeedColumn, typeof(string));


                // Localised texts for the special depth codes, looked up once here rather than
                // once per row.
                string NoDepth = CatCommon.LanguageData.LanguageData.Instance.GetTagFromName("Locator", "No_Depth");
                string TooStrong = CatCommon.LanguageData.LanguageData.Instance.GetTagFromName("Locator", "Too_Strong");
                string Deeper = CatCommon.LanguageData.LanguageData.Instance.GetTagFromName("Locator", "Deeper_than");
                string GDP = CatCommon.LanguageData.LanguageData.Instance.GetTagFromName("Locator", "GDP");
                string Low = CatCommon.LanguageData.LanguageData.Instance.GetTagFromName("Locator", "Low_Signal");

                //timezones
                string recordTimeZone = string.Empty;
                // The time zone is stored by display name; it is matched by an exact,
                // case-sensitive comparison against the system zones.
                CatCommon.CatRegistry.CatRegistry.Instance.GetTimeZone(ref recordTimeZone);

                // Falls back to the local zone when the stored name is empty or matches no
                // installed zone.
                TimeZoneInfo destinationTZ = TimeZoneInfo.Local;

                foreach (TimeZoneInfo info in TimeZoneInfo.GetSystemTimeZones())
                {
                    if (String.Compare(recordTimeZone, info.DisplayName) == 0)
                    {
                        destinationTZ = info;
                        break;
                    }
                }


                // The saved selections decide which serial numbers and which RTC dates get rows; a
                // serial with no selection is skipped entirely.
                List<CatCommon.SelectionData.Selection> theSelections = new List<CatCommon.SelectionData.Selection>();
                CatCommon.SelectionData.SelectionData.Read(ref theSelections);

                string strText = string.Empty;
                // unitCount spans all files and feeds the overall row limit checked below.
                string[] loggingFiles = CatCommon.CatLoggingData.CatData.Instance.LoggingData.SerialNumberFiles();

                int currentLoggingFile = 0;
                int totalLoggingFile = loggingFiles.Length;
                int unitCount = 0;

                foreach (string loggingFile in loggingFiles)
                {
                    currentLoggingFile++;

                    string innerFilename = Path.GetFileNameWithoutExtension(loggingFile);
                    // Drops the first three characters and puts a dash after the next two, e.g. a
                    // name "ABC12345678" gives "12-345678". A file name shorter than five
                    // characters makes Substring throw, which ends the whole load through the
                    // outer catch.
                    string serialNumber = innerFilename.Substring(3, 2) + "-" + innerFilename.Substring(5, innerFilename.Length - 5);

                    // Per-file progress text, e.g. "12-345678 - file 2 of 5".
                    strText = string.Format("{0} - file {1} of {2}", serialNumber, currentLoggingFile, totalLoggingFile);
                    waitForm.SetText(strText);

                    // Matches on the formatted serial number, so the selection Ids must use the
                    // same "NN-rest" form.
                    CatCommon.SelectionData.Selection mySelection = theSelections.Find(sel => sel.Id == serialNumber);
                    if (mySelection != null)
                    {


                        // Loads this file's units into the singleton, and the loop below then
                        // reads them from there.
                        CatCommon.CatLoggingData.CatData.Instance.ReadLoggingFile(loggingFile);

                        int i = 0;
                        int iCount = CatCommon.CatLoggingData.CatData.Instance.LoggingData.UnitLoggingData.Count;


                        // Units are iterated in the order the singleton exposes them after the
                        // read.
                        foreach (CatCommon.CatLoggingData.UnitLoggingData unitLoggingData in CatCommon.CatLoggingData.CatData.Instance.LoggingData.UnitLoggingData)
                        {
                            i++;
                            // Counted before any filtering, so units that are null, lack a valid
                            // RTC or fall outside the selected dates still count toward the 200000
                            // limit.
                            unitCount++;

                            // Updates the progress text only on every tenth unit (10, 20, 30…) to
                            // limit how often the wait form is redrawn.
                            if (i % 10 == 0)
                            {
                                strText = string.Format("{0} - file {1} of {2} - {3} of {4}", serialNumber, currentLoggingFile, totalLoggingFile, i, iCount);
                                waitForm.SetText(strText);
                            }

                            if (unitLoggingData != null)
                            {
                                // A unit is kept if either the RTC date or the RTC time is valid;
                                // only when both are invalid is it skipped.
                                if ((unitLoggingData.LocatorData.DateRTC.IsValid() == true) ||
                                    (unitLoggingData.LocatorData.TimeRTC.IsValid() == true))
                                {
                                    // Built from the GPS day, month and year, with the year
                                    // narrowed to short, and used only for the GPS date column.
                                    CatCommon.CommonData.Date gpsDate = new CatCommon.CommonData.Date(unitLoggingData.GpsData.Day, unitLoggingData.GpsData.Month, (short)unitLoggingData.GpsData.Year);

                                    CatCommon.CommonData.Date newRTCDate = new CatCommon.CommonData.Date();
                                    CatCommon.CommonData.Time newRTCTime = new CatCommon.CommonData.Time();

                                    // Shifts the RTC date and time from UTC into the chosen zone;
                                    // the results fill the displayed date and time columns.
                                    CatCommon.Utilities.Utilities.ConvertUTCtoTZ(unitLoggingData.LocatorData.DateRTC, unitLoggingData.LocatorData.TimeRTC, destinationTZ, ref newRTCDate, ref newRTCTime);

                                    string rtcDateString = newRTCDate.ConvertDateToString(DateFormat);


                                    // The date filter tests the unconverted RTC date in YYYY_MM_DD
                                    // form, not the time-zone-shifted date shown in the row, so a
                                    // unit near midnight can be selected under a different day
                                    // than it displays.
                                    if (mySelection.Dates.Contains(unitLoggingData.LocatorData.DateRTC.ConvertDateToString(CatCommon.CommonData.DateFormat.eYYYY_MM_DD)) == true)
                                    {

                                        DataRow dr = CatDataTable.CatDataTable.Instance.mDataTable.NewRow();
                                        dr[serialNumberColumn] = serialNumber;
                                        dr[schemaColumn] = unitLoggingData.Schema.ToString();
                                        dr[descriptionColumn] = unitLoggingData.UserData.Description;
                                        dr[plantNumberColumn] = unitLoggingData.UserData.PlantNumber;
                                        dr[freeTextColumn] = unitLoggingData.UserData.FreeText;

                                        // If the formatted converted date is empty, the DateTime
                                        // column is left unset and holds DBNull.
                                        if (string.IsNullOrEmpty(rtcDateString) == false)
                                        {
                                            dr[dateColumn] = new DateTime(newRTCDate.Year, newRTCDate.Month, newRTCDate.Day);
                                        }

                                        dr[timeColumn] = newRTCTime.AsString();
                                        dr[rtcUpdatedColumn] = unitLoggingData.LocatorData.RTCUpdated;

                                        // Depth codes 0 and 65535 show the No_Depth text, 65534
                                        // Too_Strong, 65533 Deeper_than, 65532 GDP and 19999
                                        // Low_Signal. Any other value is zero-padded to five
                                        // digits (1234 becomes "01234") and converted to the
                                        // registry's depth format.
                                        if ((unitLoggingData.LocatorData.Depth == 0) || (unitLoggingData.LocatorData.Depth == 65535))
                                            dr[depthColumn] = NoDepth;
                                        else if (unitLoggingData.LocatorData.Depth == 65534)
                                            dr[depthColumn] = TooStrong;
                                        else if (unitLoggingData.LocatorData.Depth == 65533)
                                            dr[depthColumn] = Deeper;
                                        else if (unitLoggingData.LocatorData.Depth == 65532)
                                            dr[depthColumn] = GDP;
                                        else if (unitLoggingData.LocatorData.Depth == 19999)
                                            dr[depthColumn] = Low;
                                        else
                                            dr[depthColumn] = CatCommon.CommonData.Depth.ConvertToDepthFormat(unitLoggingData.LocatorData.Depth.ToString("D5"), DepthFormat);

                                        // Signal fractions are scaled by 100 and rounded to three
                                        // digits, e.g. 0.456 gives 45.6, which becomes "046".
                                        dr[signalStrengthColumn] = (unitLoggingData.LocatorData.SignalStrength * 100.0f).ToString("000");
                                        dr[powerSignalColumn] = (unitLoggingData.LocatorData.PowerSignal * 100.0f).ToString("000");
                                        dr[radioSignalColumn] = (unitLoggingData.LocatorData.RadioSignal * 100.0f).ToString("000");
                                        dr[genny33SignalColumn] = (unitLoggingData.LocatorData.Genny33Signal * 100.0f).ToString("000");
                                        dr[gennyHFSignalColumn] = (unitLoggingData.LocatorData.GennyHFSignal * 100.0f).ToString("000");
                                        // Scaled the same way but padded to five digits, e.g. 0.5
                                        // gives "00050".
                                        dr[sensitivityControlColumn] = (unitLoggingData.LocatorData.SensitivityControl * 100.0f).ToString("00000");
                                        dr[operatingModeColumn] = unitLoggingData.LocatorData.OperatingMode;
                                        dr[lineSondeDepthColumn] = unitLoggingData.LocatorData.LineSondeDepth;
                                        dr[userStrikeAlertColumn] = unitLoggingData.LocatorData.UserStrikeAlert;
                                        dr[swingWarningColumn] = unitLoggingData.LocatorData.SwingWarningRaised;
                                        dr[strikeAlertWarningColumn] = unitLoggingData.LocatorData.StrikeAlertWarningRaised;
                                        dr[batteryStatusColumn] = unitLoggingData.LocatorData.BatteryStatus;
                                        dr[dopStatusColumn] = unitLoggingData.LocatorData.DOPStatus;
                                        dr[overloadWarningColumn] = unitLoggingData.LocatorData.OverloadWarning;
                                        dr[bladeAngleColumn] = unitLoggingData.LocatorData.BladeAngle;
                                        dr[paddleAngleColumn] = unitLoggingData.LocatorData.PaddleAngle;
                                        dr[powerAudioIndicatorColumn] = unitLoggingData.LocatorData.PowerAudioIndicator;
                                        dr[radioAudioIndicatorColumn] = unitLoggingData.LocatorData.RadioAudioIndicator;
                                        dr[genny33AudioIndicatorColumn] = unitLoggingData.LocatorData.Genny33AudioIndicator;
                                        dr[gennyHFAudioIndicatorColumn] = unitLoggingData.LocatorData.GennyHFAudioIndicator;
                                        dr[register1Column] = unitLoggingData.LocatorData.Register1.ToString();
                                        dr[register2Column] = unitLoggingData.LocatorData.Register2.ToString();
                                        dr[register3Column] = unitLoggingData.LocatorData.Register3.ToString();
                                        dr[register4Column] = unitLoggingData.LocatorData.Register4.ToString();

                                        // Reuses rtcDateString for the GPS date; the GPS date
                                        // column is filled only when that formatting yields text.
                                        rtcDateString = gpsDate.ConvertDateToString(DateFormat);
                                        if (string.IsNullOrEmpty(rtcDateString) == false)
                                        {
                                            dr[gpsDateColumn] = rtcDateString;
                                        }

                                        // The "D" format writes the plain decimal integer of each
                                        // GPS value.
                                        dr[utcColumn] = unitLoggingData.GpsData.UTC.ToString("D");
                                        dr[accuracyColumn] = unitLoggingData.GpsData.HorizontalDilution.ToString("D");
                                        dr[altitudeColumn] = unitLoggingData.GpsData.Altitude.ToString("D");
                                        dr[geoidIdColumn] = unitLoggingData.GpsData.GeoID.ToString("D");
                                        dr[dgpsTimeColumn] = unitLoggingData.GpsData.DGPSTime;
                                        dr[dgpsIdColumn] = unitLoggingData.GpsData.DGPSID;
                                        // Raw GPS codes are cast to their enum types before being
                                        // stored, unlike the numeric fields around them, which are
                                        // stored as numbers.
                                        dr[geoidUnitsColumn] = (CatCommon.CatLoggingData.eGeoidUnits)unitLoggingData.GpsData.GeoIDUnits;

                                        dr[gpsFixColumn] = (CatCommon.CatLoggingData.eGpsFix)unitLoggingData.GpsData.GPSFix;
                                        dr[numberSatellitesColumn] = unitLoggingData.GpsData.NumberSatellites;

                                        // Altitude units go through the form's ToAltitudeUnits
                                        // helper rather than a direct cast.
                                        dr[altitudeUnitsColumn] = ToAltitudeUnits(unitLoggingData.GpsData.AltitudeUnits);

                                        // Coordinates are fixed to six decimal places, e.g. 51.5
                                        // becomes "51.500000".
                                        dr[latitudeColumn] = unitLoggingData.GpsData.Latitude.ToString("0.000000");
                                        dr[longitudeColumn] = unitLoggingData.GpsData.Longitude.ToString("0.000000");

                                        dr[timeReferenceColumn] = (CatCommon.CatLoggingData.eTimeReference)unitLoggingData.GpsData.TimeReference;


                                        dr[headingColumn] = unitLoggingData.GpsData.Heading.ToString("D");
                                        dr[groundSpeedColumn] = unitLoggingData.GpsData.GroundSpeed.ToString("D");

                                        // A row is added only after every column has been filled.
                                        CatDataTable.CatDataTable.Instance.mDataTable.Rows.Add(dr);

                                        // Stops reading the current file once the running unit
                                        // count reaches 200000; the check after the file loop then
                                        // ends the whole load.
                                        if (unitCount >= 200000)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Also reached when the count crossed the limit on a unit that added no row,
                    // so the warning and stop still happen even though the inner loop finished the
                    // file.
                    if (unitCount >= 200000)
                    {
                        string caption = CatCommon.LanguageData.LanguageData.Instance.GetTagFromName("CommonStrings", "CommonMsgBoxWarning");
                        string messageBoxText = CatCommon.LanguageData.LanguageData.Instance.GetTagFromName("Locator", "Row_Limit_Exceeded");

                        MessageBox.Show(messageBoxText, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        break;
                    }
                }

                // The field selection is applied only after all rows are loaded, so it works on
                // the complete column set built above.
                ApplyFieldSelection();

                // The row and column counts are taken after the field selection has run, so they
                // reflect the table as it stands at that point.
                CatDataTable.CatDataTable.Instance.mRows = CatDataTable.CatDataTable.Instance.mDataTable.Rows.Count;
                CatDataTable.CatDataTable.Instance.mColumns = CatDataTable.CatDataTable.Instance.mDataTable.Columns.Count;

            }
            catch (Exception exc)
            {
                // The exception is logged and swallowed, leaving any rows already added in the
                // table.
                CatCommon.ExceptionLog.ExceptionLog.Instance.Write("ExceptionUpdateDataTable", exc);

            }
        }
    }
}
