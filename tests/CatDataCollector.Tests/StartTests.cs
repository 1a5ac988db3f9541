/*
 * Tests the main window's loading of the grid: which records the saved selection lets in, how
 * dates, times and depths are shown, and how refresh, the options dialog and the wait form reload
 * it. Most tests use Start, which shows the window and so fills the grid from the saved selection.
 * The rest create the form unshown, write settings or a selection, then call PopulateDataGrid, so
 * only what they wrote takes effect. Cells are found by serial and shown time in the shared data
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CatCommon.CatRegistry;
using CatCommon.SelectionData;
using CatDataCollector.OptionsForm;
using Xunit;

namespace CatDataCollector.Tests
{
    /// <summary>
    /// Start and load, refresh, the options, and the rules of the grid's fill.
    /// </summary>
    public class StartTests : SampleData
    {
        [Fact]
        public void StartLoadsTheRecordsOfTheSavedSelection()
        {
            CatDataForm form = Start();

            // Unit 12-345 on both its dates, unit 34-567 on 2026/11/02 only.
            Assert.Equal(9, Field<DataGridView>(form, "dataGrid").Rows.Count);
            // Column 1120 holds the date as a DateTime, not as text.
            Assert.Equal(new DateTime(2026, 11, 2), Cell("12-345", "08:15:00", "1120"));
            // The depth is shown with its unit, in metres by default.
            Assert.Equal("1.23 m", Cell("12-345", "08:15:00", "14706"));
            // These values keep their leading zeros, so they are held as text.
            Assert.Equal("052", Cell("12-345", "08:15:00", "12963"));
            Assert.Equal("00075", Cell("12-345", "08:15:00", "12812"));
            Assert.Equal("Site A", Cell("12-345", "08:15:00", "16568"));
            Assert.Empty(Table.Select("[11218] = '14:05:00'"));
            // Rows, then the separator placeholder, then columns.
            Assert.Equal("9" + "147" + "49", Field<ToolStripStatusLabel>(form, "statusLabel").Text);
        }

        [Fact]
        public void ReservedDepthCodesShowTheirLabels()
        {
            Start();

            // The rows of 12-345 plus any row shown at 09:00 and some seconds, in table order.
            string[] depths = Table.Select("[16526] = '12-345' OR [11218] LIKE '09:00:*'").Select(row => (string)row["14706"]).ToArray();
            // Reserved depth codes show as labels such as No_Depth in place of a figure; the
            // others show metres with two decimals.
            Assert.Equal(new[] { "1.23 m", "0.85 m", "Too_Strong", "Low_Signal", "2.11 m", "No_Depth", "1.50 m", "Deeper_than", "GDP" }, depths);
        }

        [Fact]
        public void RefreshReloadsTheSavedSelection()
        {
            CatDataForm form = Start();
            // Written after start, so only the refresh below can pick it up.
            SelectionData.Write(new List<Selection> { new Selection { Id = "34-567", Dates = { "2026/11/05" } } });

            Field<ToolStripButton>(form, "refreshButton").PerformClick();

            // The grid now holds just the two records of 34-567 on 2026/11/05.
            Assert.Equal(2, Field<DataGridView>(form, "dataGrid").Rows.Count);
            Assert.Equal("No_Depth", Cell("34-567", "14:05:30", "14706"));
        }

        [Fact]
        public void RefreshOrReferenceWhileScrolledToTheLastColumnPaintsTheGrid()
        {
            CatDataForm form = Start();
            DataGridView grid = Field<DataGridView>(form, "dataGrid");
            ReferenceControl.ReferenceControl reference = Field<ReferenceControl.ReferenceControl>(form, "referenceControl");
            List<Exception> thrown = new List<Exception>();
            // Collects exceptions raised on the UI thread instead of letting them end the test
            // run.
            System.Threading.ThreadExceptionEventHandler record = (sender, e) => thrown.Add(e.Exception);
            Application.ThreadException += record;
            try
            {
                // Mono throws these paints' errors to the thread, where they end the program.
                Call(grid, "OnKeyDown", new KeyEventArgs(Keys.End));
                Field<ToolStripButton>(form, "refreshButton").PerformClick();
                // DoEvents runs the queued paints while the handler is still attached.
                Application.DoEvents();
                Call(grid, "OnKeyDown", new KeyEventArgs(Keys.End));
                reference.Set("REF-7", "PN-7", "dug");
                Call(reference, "ButtonRefOnClick", reference, EventArgs.Empty);
                Application.DoEvents();
            }
            finally
            {
                Application.ThreadException -= record;
            }

            Assert.Empty(thrown);
            Assert.Equal(9, grid.Rows.Count);
        }

        [Fact]
        public void AUnitOrDateOutsideTheSelectionIsLeftOut()
        {
            // Not shown, so nothing is loaded until PopulateDataGrid.
            CatDataForm form = new CatDataForm();
            // 2026/11/03 is a date of unit 12-345 only; 99-999 has no logging file.
            SelectionData.Write(new List<Selection> {
                new Selection { Id = "34-567", Dates = { "2026/11/03" } },
                new Selection { Id = "99-999", Dates = { "2026/11/02" } } });

            form.PopulateDataGrid();

            // The unit matches but not the date, and the other unit has no file, so no row is
            // loaded.
            Assert.Equal(0, Table.Rows.Count);
            form.Dispose();
        }

        [Fact]
        public void OptionsSaveTheChoiceAndReloadTheGridInThatForm()
        {
            CatDataForm form = Start();
            OptionsForm.OptionsForm options = Field<OptionsForm.OptionsForm>(form, "options");
            options.Show();

            ComboBox dates = Field<ComboBox>(options, "ComboBoxDateFormat");
            dates.SelectedItem = dates.Items.Cast<ComboBoxItem>().Single(item => item.Tag == "DMY");
            Assert.Equal("DMY", CatRegistry.Instance.GetValue("DateFormat", null));
            // Changing the combo box saves the setting and reloads the grid at once, with no OK.
            Assert.Equal("02/11/2026", Cell("12-345", "08:15:00", "16822"));

            ComboBox depths = Field<ComboBox>(options, "ComboBoxDepthUnit");
            depths.SelectedItem = depths.Items.Cast<ComboBoxItem>().Single(item => item.Tag == "Feet");
            // 1.23 m divided by 0.3048 is 4.035..., which is shown rounded to two decimals as 4.04
            // ft.
            Assert.Equal("4.04 ft", Cell("12-345", "08:15:00", "14706"));
            // The containers' captions are shown as the program wrote them.
            Assert.Equal("Depth Unit", depths.Parent.Text);
            Assert.Equal("DateFormat", dates.Parent.Text);

            Field<ComboBox>(options, "ComboBoxTimeZone").SelectedItem = Zone("Asia/Tokyo");
            Assert.Equal(Zone("Asia/Tokyo"), CatRegistry.Instance.GetValue("TimeZone", null));
            // 08:15 UTC is 17:15 in Tokyo, still 2026/11/02, so the row is found by its new shown
            // time.
            Assert.Equal(new DateTime(2026, 11, 2), Cell("12-345", "17:15:00", "1120"));
            options.Close();
        }

        [Fact]
        public void DateAndDepthChangesReloadTheGridWhenTheStoredZoneIsNotListed()
        {
            // No zone has this display name, so the combo box has no item to select.
            CatRegistry.Instance.SetTimeZone("Nowhere");
            CatDataForm form = Start();
            OptionsForm.OptionsForm options = Field<OptionsForm.OptionsForm>(form, "options");
            options.Show();
            Assert.Null(Field<ComboBox>(options, "ComboBoxTimeZone").SelectedItem);

            ComboBox dates = Field<ComboBox>(options, "ComboBoxDateFormat");
            dates.SelectedItem = dates.Items.Cast<ComboBoxItem>().Single(item => item.Tag == "DMY");
            // The other choices still save and reload without a selected zone.
            Assert.Equal("02/11/2026", Cell("12-345", "08:15:00", "16822"));

            ComboBox depths = Field<ComboBox>(options, "ComboBoxDepthUnit");
            depths.SelectedItem = depths.Items.Cast<ComboBoxItem>().Single(item => item.Tag == "Feet");
            Assert.Equal("4.04 ft", Cell("12-345", "08:15:00", "14706"));
            options.Close();
        }

        [Fact]
        public void EachReloadFromTheOpenOptionsFormClosesTheWaitForm()
        {
            // The fault shows only under a window manager (see .ci/run): Mono ignores a Close
            // while another modal form, here the options form, is still the active one.
            CatDataForm form = Start();
            OptionsForm.OptionsForm options = Field<OptionsForm.OptionsForm>(form, "options");
            PleaseWaitForm.PleaseWaitForm wait = Field<PleaseWaitForm.PleaseWaitForm>(form, "waitForm");
            ComboBox depths = Field<ComboBox>(options, "ComboBoxDepthUnit");
            int stuck = 0;
            DateTime openSince = DateTime.MaxValue;
            // A wait form still open a second after the worker ended is counted and ended, so the
            // test fails rather than hangs.
            using (new System.Threading.Timer(_ =>
            {
                // Counts only while the wait form is visible after the worker thread has ended.
                bool open = wait.Visible && !Field<System.Threading.Thread>(form, "populateWorker").IsAlive;
                // Keeps the moment the wait form was first seen open this way; any reading that
                // finds it closed resets this.
                openSince = open ? (openSince == DateTime.MaxValue ? DateTime.Now : openSince) : DateTime.MaxValue;
                if (DateTime.Now - openSince > TimeSpan.FromSeconds(1))
                {
                    stuck++;
                    openSince = DateTime.MaxValue;
                    // The change is posted to the UI thread. Setting DialogResult ends the modal
                    // wait form, so the loop below can go on.
                    wait.BeginInvoke(new MethodInvoker(() => wait.DialogResult = DialogResult.Cancel));
                }
            }, null, 100, 100))
            {
                options.Shown += (sender, e) =>
                {
                    // Forty changes alternate Feet and Meter, each reloading the grid under the
                    // wait form.
                    for (int i = 0; i < 40; i++)
                    {
                        depths.SelectedItem = depths.Items.Cast<ComboBoxItem>().Single(item => item.Tag == (i % 2 == 0 ? "Feet" : "Meter"));
                    }
                    options.Close();
                };
                // Opens the options dialog through the form's own handler, so the Shown handler
                // above runs inside that modal loop.
                Call(form, "OnOpenOptionsClick", form, EventArgs.Empty);
            }

            Assert.Equal(0, stuck);
            // The last change, i = 39, is odd and picks Meter, so depths show in metres again.
            Assert.Equal("1.23 m", Cell("12-345", "08:15:00", "14706"));
        }

        [Fact]
        public void WorkThatEndsBeforeTheWaitFormShowsClosesItAsItShows()
        {
            CatDataForm form = Start();
            PleaseWaitForm.PleaseWaitForm wait = Field<PleaseWaitForm.PleaseWaitForm>(form, "waitForm");

            // Signals the end of the work before the wait form is shown.
            form.mPopulateThreadFinished();
            // A wait form left open is cancelled after two seconds, so the test fails rather than hangs.
            using (new System.Threading.Timer(_ => wait.BeginInvoke(new MethodInvoker(() => wait.DialogResult = DialogResult.Cancel)), null, 2000, System.Threading.Timeout.Infinite))
            {
                // OK means the form closed itself on showing; the timer's Cancel would make this
                // fail instead of hang.
                Assert.Equal(DialogResult.OK, wait.ShowDialog());
            }
        }

        [Theory]
        [InlineData("YYMD", "2026/11/02")]
        [InlineData("DMY", "02/11/2026")]
        [InlineData("MDY", "11/02/2026")]
        [InlineData("YYMD_Hyphen", "2026-11-02")]
        public void DateFormatsShowTheGpsDateAndKeepTheDate(string format, string shown)
        {
            CatDataForm form = new CatDataForm();
            // Set after the form is created but before the grid is filled, so the fill uses this
            // format.
            CatRegistry.Instance.SetDateFormat(format);

            form.PopulateDataGrid();

            // Column 16822 shows the date in the chosen format, while column 1120 stays a
            // DateTime.
            Assert.Equal(shown, Cell("12-345", "08:15:00", "16822"));
            Assert.Equal(new DateTime(2026, 11, 2), Cell("12-345", "08:15:00", "1120"));
            form.Dispose();
        }

        [Fact]
        public void TimesShowInTheChosenZoneWhileDatesSelectAsLogged()
        {
            CatDataForm form = new CatDataForm();
            CatRegistry.Instance.SetTimeZone(Zone("Asia/Tokyo"));
            SelectionData.Write(new List<Selection> { new Selection { Id = "12-345", Dates = { "2026/11/03" } } });

            form.PopulateDataGrid();

            // Logged at 23:30 UTC on 2026/11/03: shown the next morning in Tokyo.
            Assert.Equal(2, Table.Rows.Count);
            // 23:30 UTC plus nine hours is 08:30 on 2026/11/04 in Tokyo. The selection still
            // matched by the logged date, 2026/11/03.
            Assert.Equal(new DateTime(2026, 11, 4), Cell("12-345", "08:30:00", "1120"));
            form.Dispose();
        }
    }
}
