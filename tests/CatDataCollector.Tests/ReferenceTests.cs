/*
 * Tests the reference control, which writes a description, plant number and free text into the
 * logging records behind the grid's selected rows. Read loads a logging file with CatLoggingData
 * and fails the test when it cannot be read. The first test compares each record of the working
 * copy with the shipped file, record by record. The second deletes both files and checks that
 * neither is written back.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CatCommon.CatLoggingData;
using CatCommon.CatRegistry;
using Xunit;

namespace CatDataCollector.Tests
{
    public class ReferenceTests : SampleData
    {
        private CatLoggingData Read(string folder, string file)
        {
            CatLoggingData data = new CatLoggingData();
            Assert.True(CatLoggingData.Read(Path.Combine(folder, file), ref data));
            return data;
        }

        [Fact]
        public void OkWritesTheReferenceIntoExactlyTheSelectedRecords()
        {
            // The zone is set before the form starts, so the grid shows Tokyo times while the
            // records hold UTC.
            CatRegistry.Instance.SetTimeZone(Zone("Asia/Tokyo"));
            CatDataForm form = Start();
            DataGridView grid = Field<DataGridView>(form, "dataGrid");
            grid.ClearSelection();
            // Shown in Tokyo time: logged at 08:15:00 and 08:16:00 UTC by 12-345, 09:00:20 UTC by 34-567.
            foreach (DataGridViewRow row in grid.Rows)
            {
                // Rows are picked by their shown time in column 11218, across both units.
                row.Selected = new[] { "17:15:00", "17:16:00", "18:00:20" }.Contains(row.Cells["11218"].Value);
            }
            Assert.Equal("5025" + "15" + "3" + "1", Field<ToolStripDropDownButton>(form, "referenceButton").Text);

            ReferenceControl.ReferenceControl reference = Field<ReferenceControl.ReferenceControl>(form, "referenceControl");
            reference.Set("REF-7", "PN-7", "dug");
            // The private click handler is invoked by reflection.
            Call(reference, "ButtonRefOnClick", reference, EventArgs.Empty);

            // The untouched sample files beside the test assembly, compared against the working
            // copy in Folder.
            string original = Path.Combine(Path.GetDirectoryName(typeof(ReferenceTests).Assembly.Location), "Data");
            foreach (string file in new[] { "LOG12345.xml", "LOG34567.xml" })
            {
                // Zip pairs records by position and stops at the shorter list, so the files must
                // keep their records in the same order.
                var pairs = Read(original, file).UnitLoggingData.Zip(Read(Folder, file).UnitLoggingData, (before, after) => new { before, after });
                foreach (var pair in pairs)
                {
                    // Records are compared by their logged UTC day and time, the values the Tokyo
                    // times were shifted from.
                    string time = pair.after.LocatorData.DateRTC.Day + " " + pair.after.LocatorData.TimeRTC.AsString();
                    bool hit = new[] { "2 08:15:00", "2 08:16:00", "2 09:00:20" }.Contains(time);
                    // Selected records take the new values; every other record keeps its own.
                    Assert.Equal(hit ? "REF-7" : pair.before.UserData.Description, pair.after.UserData.Description);
                    Assert.Equal(hit ? "PN-7" : pair.before.UserData.PlantNumber, pair.after.UserData.PlantNumber);
                    Assert.Equal(hit ? "dug" : pair.before.UserData.FreeText, pair.after.UserData.FreeText);
                }
            }
            // The table is reloaded with the new values, which appear in exactly three rows.
            Assert.Equal(3, Table.Select("[16568] = 'REF-7' AND [16595] = 'PN-7' AND [16620] = 'dug'").Length);
        }

        [Fact]
        public void ALoggingFileThatCannotBeReadIsNotWritten()
        {
            CatDataForm form = Start();
            Field<DataGridView>(form, "dataGrid").SelectAll();
            // Both units' files are gone: the first is written at the change of unit, the last after the rows.
            File.Delete(Path.Combine(Folder, "LOG12345.xml"));
            File.Delete(Path.Combine(Folder, "LOG34567.xml"));

            ReferenceControl.ReferenceControl reference = Field<ReferenceControl.ReferenceControl>(form, "referenceControl");
            reference.Set("REF-7", "PN-7", "dug");
            Call(reference, "ButtonRefOnClick", reference, EventArgs.Empty);

            // When the read fails no file is written, so both paths stay absent.
            Assert.False(File.Exists(Path.Combine(Folder, "LOG12345.xml")));
            Assert.False(File.Exists(Path.Combine(Folder, "LOG34567.xml")));
        }
    }
}
