/*
 * Tests the field chooser dialog and the field store behind it: which fields are visible, in what
 * display order, and how that choice is written to and read from XML. The chooser's list is
 * rearranged by hand. Its private OK, Default and close handlers are then invoked by reflection,
 * and the shared data table and the DataCollectionData singleton are checked. The last test runs
 * the list's move commands on a bare list with no form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CatDataCollector.DataCollectionData;
using Xunit;
using ChooserList = CatDataCollector.ExtCheckedListBox.ExtCheckedListBox;

namespace CatDataCollector.Tests
{
    public class FieldChooserTests : SampleData
    {
        private static List<string> Columns()
        {
            // The shared table's column names, in column order.
            return Table.Columns.Cast<System.Data.DataColumn>().Select(column => column.ColumnName).ToList();
        }

        /// <summary>
        /// The chooser's list as a user leaves it: depth moved to the top and checked with the
        /// serial number, every other field unchecked.
        /// </summary>
        private static void Choose(ChooserList list)
        {
            // The names are copied first, because Clear empties the Items they are read from.
            List<string> names = list.Items.Cast<string>().ToList();
            list.Items.Clear();
            // 14706 and 16526 go first and checked; every other name follows unchecked in its
            // earlier relative order.
            list.AddItem("14706", true);
            list.AddItem("16526", true);
            names.Where(name => name != "14706" && name != "16526").ToList().ForEach(name => list.AddItem(name, false));
        }

        [Fact]
        public void OkStoresTheChoiceAndTheGridShowsOnlyTheCheckedFieldsInOrder()
        {
            CatDataForm form = Start();
            FieldChooserForm.FieldChooserForm chooser = Field<FieldChooserForm.FieldChooserForm>(form, "fieldChooser");
            chooser.Populate();
            ChooserList list = Field<ChooserList>(chooser, "ListFields");
            Choose(list);

            Call(chooser, "ButtonOk_Click", chooser, EventArgs.Empty);

            // Only the two checked fields remain as table columns, in list order.
            Assert.Equal(new[] { "14706", "16526" }, Columns());
            // Reading the XML again shows that OK wrote the choice to disk as well as memory.
            DataCollectionData.DataCollectionData.Instance.ReadXML();
            Assert.Equal("14706", DataCollectionData.DataCollectionData.Instance.GetNameFromDisplayIndex(0));
            Assert.Equal("16526", DataCollectionData.DataCollectionData.Instance.GetNameFromDisplayIndex(1));
            // Populate rebuilds the list from the stored choice, so the first item and the two
            // checks come back.
            chooser.Populate();
            Assert.Equal("14706", list.Items[0]);
            Assert.Equal(2, list.CheckedItems.Count);
        }

        [Fact]
        public void DefaultThenCloseWithoutOkKeepsTheStoredChoice()
        {
            CatDataForm form = Start();
            FieldChooserForm.FieldChooserForm chooser = Field<FieldChooserForm.FieldChooserForm>(form, "fieldChooser");
            chooser.Populate();
            Choose(Field<ChooserList>(chooser, "ListFields"));
            Call(chooser, "ButtonOk_Click", chooser, EventArgs.Empty);

            Call(chooser, "ButtonDefault_Click", chooser, EventArgs.Empty);
            // Default checks all 49 fields in the list; nothing is stored by it.
            Assert.Equal(49, Field<ChooserList>(chooser, "ListFields").CheckedItems.Count);
            chooser.DialogResult = DialogResult.Cancel;
            // The close handler is called by reflection after setting a Cancel result, as when the
            // dialog is closed without OK.
            Call(chooser, "FieldChooserForm_FormClosed", chooser, new FormClosedEventArgs(CloseReason.UserClosing));

            List<string> visible = new List<string>();
            DataCollectionData.DataCollectionData.Instance.GetVisibleFields(ref visible);
            // The two fields stored by OK are still the only visible ones, so Default and the
            // close changed nothing stored.
            Assert.Equal(new[] { "16526", "14706" }, visible);
        }

        [Fact]
        public void ElementAttributesAreWrittenAndReadBack()
        {
            DataCollectionData.DataCollectionData data = DataCollectionData.DataCollectionData.Instance;
            // With no attributes written yet, the store reports itself as default.
            Assert.True(data.Default);

            // Sets visibility and two indexes for two fields. After the round trip, display index
            // 5 names 17128, and the element at overall index 48 has display index 48.
            data.SetElementAttributesFromName("1120", false, 48, 48);
            data.SetElementAttributesFromName("17128", true, 5, 5);
            data.WriteXML();
            // Reset clears the in-memory state, so the checks below see only what the XML holds.
            data.Reset();
            data.ReadXML();

            // Once attributes have been written and read back, the store no longer reports itself
            // as default.
            Assert.False(data.Default);
            Assert.False(data.GetElementFromName("1120").Visible);
            Assert.Equal("17128", data.GetNameFromDisplayIndex(5));
            Assert.Equal(48, data.GetElementFromOverallIndex(48).DisplayIndex);
        }

        [Fact]
        public void MovesStopAtBothEndsAndKeepTheChecks()
        {
            ChooserList list = new ChooserList();
            list.AddItem("a", true);
            list.AddItem("b", false);
            list.AddItem("c", true);

            list.SelectedIndex = 0;
            // An item already at the top stays put for TOP and UP; likewise "c" at the bottom for
            // BOTTOM and DOWN.
            list.MoveSelectedItem(ChooserList.Direction.TOP);
            list.MoveSelectedItem(ChooserList.Direction.UP);
            list.SelectedIndex = 2;
            list.MoveSelectedItem(ChooserList.Direction.BOTTOM);
            list.MoveSelectedItem(ChooserList.Direction.DOWN);
            Assert.Equal(new[] { "a", "b", "c" }, list.Items.Cast<string>());

            // "c" is still selected at index 2, and TOP moves it to index 0.
            list.MoveSelectedItem(ChooserList.Direction.TOP);
            Assert.Equal(new[] { "c", "a", "b" }, list.Items.Cast<string>());
            // The selection follows the moved item, so DOWN takes "c" from index 0 to 1, giving a,
            // c, b.
            list.MoveSelectedItem(ChooserList.Direction.DOWN);
            list.SelectedIndex = 0;
            // "a" is selected and sent to the end: c, b, a.
            list.MoveSelectedItem(ChooserList.Direction.BOTTOM);
            Assert.Equal(new[] { "c", "b", "a" }, list.Items.Cast<string>());
            // The selection stayed on "a" at index 2, so UP swaps it with "b".
            list.MoveSelectedItem(ChooserList.Direction.UP);
            Assert.Equal(new[] { "c", "a", "b" }, list.Items.Cast<string>());
            // Checks travel with their items: "c" and "a" were checked from the start.
            Assert.Equal(new[] { "c", "a" }, list.CheckedItems.Cast<string>());
        }
    }
}
