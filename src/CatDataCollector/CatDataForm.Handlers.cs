using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using CatCommon.CatLoggingData;
using CatCommon.CommonData;
using CatCommon.ExceptionLog;

namespace CatDataCollector
{
    public partial class CatDataForm : System.Windows.Forms.Form
    {
        #region Methods
        public void PopulateDataGridWithReference()
        {
            try
            {
                //
                bool bRet;
                //
                string szTimeZoneName = string.Empty;
                bRet = CatCommon.CatRegistry.CatRegistry.Instance.GetTimeZone(ref szTimeZoneName);

                // Default to the local timezone as setup in the machine
                var timeZone = TimeZoneInfo.Local;

                // Loop through all the timezones and find the one that matches the one in the registry
                foreach (var tzi in TimeZoneInfo.GetSystemTimeZones())
                {
                    // Only an exact match on DisplayName replaces the default. With no match, the
                    // machine's local zone is used for every row.
                    if (String.Compare(szTimeZoneName, tzi.DisplayName) == 0)
                    {
                        timeZone = tzi;
                        break;
                    }
                }

                //
                List<Tuple<Date, string>> dateTimeLogs = new List<Tuple<Date, string>>();

                //
                DateFormat eDateFormat = CatCommon.CatRegistry.CatRegistry.Instance.GetDateFormat();
                // Save the serial number as we are finding data rows
                string szSerialNumber = string.Empty;
                //
                foreach (DataGridViewRow gridRow in this.dataGrid.Rows)
                {
                    // Hidden rows are skipped even when selected, so rows that are filtered out
                    // are never tagged.
                    if (gridRow.Selected)
                    {
                        if (gridRow.Visible)
                        {
                            if (string.IsNullOrEmpty(szSerialNumber))
                            {
                                // The first selected visible row sets the unit whose file is
                                // updated first.
                                szSerialNumber = gridRow.Cells[this.serialNumberColumn].Value.ToString();
                            }
                            // Strip off any UTC component of the string 
                            string szTmpDate = gridRow.Cells[this.dateColumn].Value.ToString();
                            // Only a "Z" after the first character is cut, together with
                            // everything after it, so the date parses in the form set by the date
                            // format setting. A string starting with "Z" is left as it is.
                            int nIndex = szTmpDate.IndexOf("Z");
                            if (nIndex > 0)
                            {
                                szTmpDate = szTmpDate.Substring(0, nIndex);
                            }

                            Date tzDate = new Date();
                            tzDate.ConvertStringToDate(szTmpDate, eDateFormat);

                            string[] szTime = gridRow.Cells[this.timeColumn].Value.ToString().Split(':');
                            // The time cell must hold three colon-separated parts, each 0 to 255
                            // for Convert.ToByte. Anything else throws, and the catch ends the
                            // whole pass: units already written stay written, later ones are not
                            // touched.
                            Time tzTime = new Time(Convert.ToByte(szTime[0]), Convert.ToByte(szTime[1]), Convert.ToByte(szTime[2]));

                            Date utcDate = new Date();
                            Time utcTime = new Time();

                            // The grid time is taken as local to the chosen zone. The list passed
                            // to UpdateLogReference holds UTC date and time.
                            CatCommon.Utilities.Utilities.ConvertTZtoUTC(tzDate, tzTime, timeZone, ref utcDate, ref utcTime);

                            // Rows are grouped by runs of the same serial number in grid order. A
                            // unit that shows up again after a different one gets its own read,
                            // update and write.
                            if (szSerialNumber == gridRow.Cells[this.serialNumberColumn].Value.ToString())
                            {
                                // Add all logs together in dateTimeLogs
                                dateTimeLogs.Add(Tuple.Create(utcDate, utcTime.AsString()));
                                // The grid cells get the same reference, plant number and free
                                // text that go to the log file, so the display matches what is
                                // saved.
                                gridRow.Cells[this.descriptionColumn].Value = this.referenceValue;
                                gridRow.Cells[this.plantNumberColumn].Value = this.plantNumberValue;
                                gridRow.Cells[this.freeTextColumn].Value = this.freeTextValue;
                            }
                            else
                            {
                                // A change of unit flushes the logs gathered so far to the
                                // previous unit's file before the new run starts.
                                if (dateTimeLogs.Count > 0)
                                {
                                    string sLogFile = CatLoggingData.FileName(szSerialNumber);
                                    // 
                                    CatLoggingData cCatLoggingData = new CatLoggingData();
                                    bRet = CatLoggingData.Read(sLogFile, ref cCatLoggingData);
                                    // Update the log reference data
                                    cCatLoggingData.UpdateLogReference(dateTimeLogs, this.referenceValue, this.plantNumberValue, this.freeTextValue);
                                    // Write the data to the correct file, if it could be read
                                    if (bRet)
                                    {
                                        cCatLoggingData.Write(sLogFile);
                                    }
                                    //
                                    dateTimeLogs.Clear();
                                    // The current row opens the new run, so it is added here
                                    // rather than lost.
                                    szSerialNumber = gridRow.Cells[this.serialNumberColumn].Value.ToString();
                                    // And add the latest one to the new list
                                    dateTimeLogs.Add(Tuple.Create(utcDate, utcTime.AsString()));
                                    gridRow.Cells[this.descriptionColumn].Value = this.referenceValue;
                                    gridRow.Cells[this.plantNumberColumn].Value = this.plantNumberValue;
                                    gridRow.Cells[this.freeTextColumn].Value = this.freeTextValue;
                                }
                            }
                        }
                    }
                }
                // 
                if (dateTimeLogs.Count > 0)
                {
                    // This writes the last run, which no change of unit ever flushed.
                    string sLogFile = CatLoggingData.FileName(szSerialNumber);
                    // 
                    CatLoggingData cCatLoggingData = new CatLoggingData();
                    bRet = CatLoggingData.Read(sLogFile, ref cCatLoggingData);
                    // Update the log reference data
                    cCatLoggingData.UpdateLogReference(dateTimeLogs, this.referenceValue, this.plantNumberValue, this.freeTextValue);
                    // Write the data to the correct file, if it could be read
                    if (bRet)
                    {
                        cCatLoggingData.Write(sLogFile);
                    }
                    //
                    dateTimeLogs.Clear();
                }
                // Clear the grid on the UI thread
                this.Invoke(new MethodInvoker(this.ClearGrid));
                // Update the data grid from the data table
                this.PopulateDataGrid();
            }
            catch (Exception exc)
            {
                ExceptionLog.Instance.Write(EmbeddedResources.StringTable.ReadString(14555), exc);
            }
        }
        #endregion

        #region Static method

        /// <summary>
        /// Convert an altitude units value to its display string
        /// </summary>
        /// <param name="nValue">Enumerated Altitude units value</param>
        /// <returns>Altitude units as a string</returns>
        public static string ToAltitudeUnits(UInt32 nValue)
        {
            try
            {
                // Every value other than metres, including unknown ones, shows the default units.
                // The catch returns the same default.
                string szRetVal = EmbeddedResources.StringTable.ReadString(11038);
                //
                if (nValue == (UInt32)CatDataEvent.CatDataEvent.eAltitudeUnits.enMetres)
                {
                    szRetVal = EmbeddedResources.StringTable.ReadString(14638);
                }
                return (szRetVal);
            }
            catch (Exception exc)
            {
                ExceptionLog.Instance.Write(EmbeddedResources.StringTable.ReadString(14651), exc);
                return (EmbeddedResources.StringTable.ReadString(11038));
            }
        }
        #endregion

        #region Event handling methods

        private void OnFormActivated(object sender, EventArgs e)
        {
            this.Focus();
        }

        private void OnFormFocusRequested(object sender, System.EventArgs e)
        {
            this.Focus();
        }

        /// <summary>
        /// Keyboard handling for test access to Help and message boxes
        /// Ctrl+F2 = Launch help for the form's tag
        /// Ctrl+F3 = Show the form's tag in a message box
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Any keyboard input</param>
        private void OnFormKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Control)
                {
                    if (e.KeyCode == Keys.F2)
                    {
                        // Tag must be set. A null Tag throws here and is only logged.
                        CatCommon.Utilities.Utilities.LaunchHelp(this.Tag.ToString());
                        e.Handled = true;
                    }
                    else if (e.KeyCode == Keys.F3)
                    {
                        MessageBox.Show(this.Tag.ToString(), EmbeddedResources.StringTable.ReadString(14866), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        e.Handled = true;
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionLog.Instance.Write(EmbeddedResources.StringTable.ReadString(14873), exc);
            }
        }

        /// <summary>
        /// Show the KML options dialog
        /// </summary>
        /// <param name="sender">Obj</param>
        /// <param name="e">Params</param>
        private void OnKmlOptionsClicked(object sender, EventArgs e)
        {
            try
            {
                CatCommon.KMLOptionsForm.KMLOptionsForm cKMLOptionsForm = new CatCommon.KMLOptionsForm.KMLOptionsForm();
                cKMLOptionsForm.ShowDialog();
            }
            catch (Exception exc)
            {
                ExceptionLog.Instance.Write(EmbeddedResources.StringTable.ReadString(14936), exc);
            }
        }

        /// <summary>
        /// Store the reference details entered and apply them to the selected rows
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnReferenceChanged(object sender, CatDataEvent.CatDataEvent.ReferenceEventArgs e)
        {
            try
            {
                // The drop-down is closed before the new values are stored and StartReference is
                // called.
                this.referenceButton.HideDropDown();

                this.referenceValue = e.mszReference;
                this.plantNumberValue = e.mszPlantNumber;
                this.freeTextValue = e.mszFreeText;
                this.StartReference();
            }
            catch (Exception exc)
            {
                ExceptionLog.Instance.Write(EmbeddedResources.StringTable.ReadString(15025), exc);
            }
        }

        private void OnSelectedRowReferenceSet(object sender, EventArgs e)
        {
            try
            {
                // Only the first selected row fills the reference control. With no selection, or a
                // null cell, this throws and is only logged.
                this.referenceControl.Set(this.dataGrid.SelectedRows[0].Cells[this.descriptionColumn].Value.ToString(),
                                          this.dataGrid.SelectedRows[0].Cells[this.plantNumberColumn].Value.ToString(),
                                          this.dataGrid.SelectedRows[0].Cells[this.freeTextColumn].Value.ToString());
            }
            catch (Exception exc)
            {
                ExceptionLog.Instance.Write(EmbeddedResources.StringTable.ReadString(15116), exc);
            }
        }

        private void OnReferenceControlFocus(object sender, EventArgs e)
        {
            this.referenceControl.SetFocus();
        }

        /// <summary>
        /// Update the drop-down button captions with the number of selected rows
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnSelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // The caption is the tag text, then the count of selected rows between two fixed
                // strings. Both buttons use the same pattern.
                this.referenceButton.Text = CatCommon.LanguageData.LanguageData.Instance.GetTagFromName(EmbeddedResources.StringTable.ReadString(4891), EmbeddedResources.StringTable.ReadString(5025)) + EmbeddedResources.StringTable.ReadString(15239) + this.dataGrid.SelectedRows.Count.ToString() + EmbeddedResources.StringTable.ReadString(15244);
                this.optionsDropDownButton.Text = CatCommon.LanguageData.LanguageData.Instance.GetTagFromName(EmbeddedResources.StringTable.ReadString(6698), EmbeddedResources.StringTable.ReadString(6840)) + EmbeddedResources.StringTable.ReadString(15239) + this.dataGrid.SelectedRows.Count.ToString() + EmbeddedResources.StringTable.ReadString(15244);
                this.UpdateSelectionDisplay();
            }
            catch (Exception exc)
            {
                ExceptionLog.Instance.Write(EmbeddedResources.StringTable.ReadString(15247), exc);
            }
        }

        /// <summary>
        /// Redraw the tool strip so the captions show the new selection count at once
        /// </summary>
        private void UpdateSelectionDisplay()
        {
            this.mainToolStrip.Refresh();
        }

        /// <summary>
        /// Unbind and empty the grid before its table is filled again
        /// </summary>
        private void ClearGrid()
        {
            this.ScrollToFirstColumn();
            this.dataGrid.DataSource = null;
            this.dataGrid.Rows.Clear();
        }

        /// <summary>
        /// Scrolls the grid back to its first column. Under Mono the grid keeps its scroll when
        /// dropping the binding removes every column, and its next paint then throws.
        /// </summary>
        private void ScrollToFirstColumn()
        {
            foreach (DataGridViewColumn column in this.dataGrid.Columns)
            {
                if (column.DisplayIndex == 0 && column.Visible && this.dataGrid.Rows.Count > 0)
                {
                    this.dataGrid.CurrentCell = this.dataGrid.Rows[0].Cells[column.Index];
                }
            }
        }
        #endregion

        /// <summary>
        /// Apply operator selection of fields requested
        /// </summary>
        public void ApplyFieldSelection()
        {
            try
            {
                List<string> lOrderedFields = new List<string>();
                DataCollectionData.DataCollectionData.Instance.GetVisibleFields(ref lOrderedFields);
                int nFieldsRequested = lOrderedFields.Count;
                // Nothing is pruned when no fields are visible or the table is empty. Otherwise an
                // empty selection would remove every column.
                if (nFieldsRequested > 0 && CatDataTable.CatDataTable.Instance.mDataTable.Columns.Count != 0 && CatDataTable.CatDataTable.Instance.mDataTable.Rows.Count > 0)
                {
                    List<DataColumn> lAllExisting = new List<DataColumn>();
                    foreach (DataColumn dcColumn in CatDataTable.CatDataTable.Instance.mDataTable.Columns)
                    {
                        string szFieldName = dcColumn.ColumnName;
                        //
                        if (szFieldName.StartsWith(depthColumn))
                        {
                            szFieldName = depthColumn;
                        }
                        // if not found in the visible fields, mark to delete from the data table
                        if (!lOrderedFields.Contains(szFieldName))
                        {
                            // Columns are collected first and removed after the loop, because
                            // removing from Columns while enumerating it throws.
                            lAllExisting.Add(dcColumn);
                        }
                    }
                    // Eliminate all unsupported fields from the collected data table
                    foreach (DataColumn dcColumn in lAllExisting)
                    {
                        CatDataTable.CatDataTable.Instance.mDataTable.Columns.Remove(dcColumn);
                    }
                    lAllExisting.Clear();
                    // Set the Display Position for each field
                    for (int i = 0; i < nFieldsRequested; ++i)
                    {
                        string szTmp = DataCollectionData.DataCollectionData.Instance.GetNameFromDisplayIndex(i);
                        // Ordinals are set in ascending order, so each move to position i leaves
                        // positions 0 to i-1 in place. A name with no matching column throws, and
                        // the remaining columns keep their current order.
                        CatDataTable.CatDataTable.Instance.mDataTable.Columns[szTmp].SetOrdinal(i);
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionLog.Instance.Write(EmbeddedResources.StringTable.ReadString(14735), exc);
            }
        }

        /// <summary>
        /// Populate the Rows x Columns of the CatDataTable
        /// </summary>
        public void SetRowColumnLabels()
        {
            try
            {
                // The label shows the table's mRows and mColumns counters joined by a separator,
                // not the DataTable's own counts.
                this.statusLabel.Text = CatDataTable.CatDataTable.Instance.mRows.ToString() + EmbeddedResources.StringTable.ReadString(14798) + CatDataTable.CatDataTable.Instance.mColumns.ToString();
            }
            catch (Exception exc)
            {
                ExceptionLog.Instance.Write(EmbeddedResources.StringTable.ReadString(14805), exc);
            }
        }

        /// <summary>
        /// Dispose of this form
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components is null when the designer added no components, so it is only disposed
            // when it exists.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
