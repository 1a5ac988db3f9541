/*
 * Drives the data filter dialog through its unit tree (a root, one node per unit serial, one child
 * per logged date) and checks what its OK button saves to Selection.xml and how the grid is
 * refilled. Each test starts the main window on a fresh copy of the sample data. It reaches the
 * dialog's private fields and handlers by reflection, then compares the tree, the saved selection
 * and the shared data table. Check cascading is driven both by a simulated mouse-down and by a
 * change made in code. Date ordering is tested on the comparer alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CatCommon.SelectionData;
using CatDataCollector.DataFilterForm;
using Xunit;

namespace CatDataCollector.Tests
{
    public class DataFilterTests : SampleData
    {
        /// <summary>
        /// Finds a unit node under the root by its text or, given a date, that unit's date node;
        /// Single throws, failing the test, when no node or more than one matches.
        /// </summary>
        private static TreeNode Node(CustomTreeView tree, string unit, string date = null)
        {
            TreeNode node = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == unit);
            return date == null ? node : node.Nodes.Cast<TreeNode>().Single(n => n.Text == date);
        }

        private static void UncheckAll(CustomTreeView tree)
        {
            // Only date nodes are cleared here; unit and root nodes are left to whatever the tree
            // does with a change made in code.
            tree.Nodes[0].Nodes.Cast<TreeNode>().SelectMany(unit => unit.Nodes.Cast<TreeNode>()).ToList().ForEach(date => date.Checked = false);
        }

        [Fact]
        public void OkSavesTheCheckedDatesAndTheGridShowsThem()
        {
            CatDataForm form = Start();
            DataFilterForm.DataFilterForm filter = Field<DataFilterForm.DataFilterForm>(form, "dataFilter");
            filter.Show();
            CustomTreeView tree = Field<CustomTreeView>(filter, "TreeUnits");
            // The sample selection has 12-345 on all its dates but 34-567 on 2026/11/02 only. So
            // the first unit is checked, while the second is not, though that one date is.
            Assert.True(Node(tree, "12-345").Checked);
            Assert.False(Node(tree, "34-567").Checked);
            Assert.True(Node(tree, "34-567", "2026/11/02").Checked);

            UncheckAll(tree);
            Node(tree, "34-567", "2026/11/05").Checked = true;
            // The handler is private, so it is invoked by reflection with the dialog as sender.
            Call(filter, "ButtonOk_Click", filter, EventArgs.Empty);

            List<Selection> saved = new List<Selection>();
            SelectionData.Read(ref saved);
            // Only the unit with a checked date is saved, and with just that date.
            Assert.Equal("34-567", saved.Single().Id);
            Assert.Equal(new[] { "2026/11/05" }, saved.Single().Dates);
            // The grid is refilled from the new selection: the two records of 34-567 on
            // 2026/11/05.
            Assert.Equal(2, Table.Rows.Count);
            Assert.All(Table.Select(), row => Assert.Equal(new DateTime(2026, 11, 5), row["1120"]));

            // After a restart, a new filter shows the choice again.
            using (DataFilterForm.DataFilterForm again = new DataFilterForm.DataFilterForm())
            {
                // A new dialog reads Selection.xml when shown, so the checks come from the file,
                // not from the first dialog.
                again.Show();
                tree = Field<CustomTreeView>(again, "TreeUnits");
                Assert.True(Node(tree, "34-567", "2026/11/05").Checked);
                Assert.False(Node(tree, "12-345").Checked);
            }
        }

        [Fact]
        public void OkWithNothingCheckedKeepsTheSavedSelection()
        {
            CatDataForm form = Start();
            DataFilterForm.DataFilterForm filter = Field<DataFilterForm.DataFilterForm>(form, "dataFilter");
            filter.Show();
            // The file as it stood before OK, compared character for character afterwards.
            string before = File.ReadAllText(Path.Combine(Folder, "Selection.xml"));

            UncheckAll(Field<CustomTreeView>(filter, "TreeUnits"));
            Call(filter, "ButtonOk_Click", filter, EventArgs.Empty);

            Assert.Equal(before, File.ReadAllText(Path.Combine(Folder, "Selection.xml")));
            // The grid keeps the nine rows of the selection loaded at start.
            Assert.Equal(9, Table.Rows.Count);
        }

        /// <summary>
        /// A click as Mono's tree takes it: a mouse-down in the node's check box, left of its text.
        /// </summary>
        private static void Click(CustomTreeView tree, TreeNode node)
        {
            // X is the node's left edge less one indent plus 10 pixels, which lands in the check
            // box area left of the text; Y is the node's vertical middle.
            Call(tree, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, node.Bounds.Left - tree.Indent + 10, node.Bounds.Top + node.Bounds.Height / 2, 0));
        }

        [Fact]
        public void AClickCascadesDownOnceAndAnyChangeCascadesUp()
        {
            CatDataForm form = Start();
            DataFilterForm.DataFilterForm filter = Field<DataFilterForm.DataFilterForm>(form, "dataFilter");
            filter.Show();
            CustomTreeView tree = Field<CustomTreeView>(filter, "TreeUnits");
            TreeNode[] all = { tree.Nodes[0], Node(tree, "12-345"), Node(tree, "12-345", "2026/11/02"), Node(tree, "12-345", "2026/11/03"),
                Node(tree, "34-567"), Node(tree, "34-567", "2026/11/02"), Node(tree, "34-567", "2026/11/05") };

            // Unit 34-567 has one of its two dates checked.
            Click(tree, tree.Nodes[0]);
            // A click on the root checks every unit and date under it.
            Assert.All(all, node => Assert.True(node.Checked));

            Click(tree, Node(tree, "34-567"));
            // Array order is root, 12-345 and its two dates, then 34-567 and its two dates. The
            // click unchecks 34-567 and both its dates. The root is cleared as well, while 12-345
            // keeps its checks.
            Assert.Equal(new[] { false, true, true, true, false, false, false }, all.Select(node => node.Checked));

            Click(tree, Node(tree, "34-567"));
            // A second click checks the unit and its dates again; with every unit checked, the
            // root follows.
            Assert.All(all, node => Assert.True(node.Checked));

            // A change in code cascades up only.
            Node(tree, "12-345", "2026/11/02").Checked = false;
            // Unchecking one date of 12-345 clears that unit and the root. The unit's other date
            // keeps its check.
            Assert.Equal(new[] { false, false, false, true, true, true, true }, all.Select(node => node.Checked));
        }

        [Fact]
        public void DatesSortInDateOrder()
        {
            CustomTreeView tree = new CustomTreeView();
            TreeNode unit = tree.Nodes.Add("Units").Nodes.Add("12-345");
            foreach (string date in new[] { "2026/01/05", "2026/11/02", "2025/12/31" })
            {
                unit.Nodes.Add(date);
            }

            // A bare tree with no form, so only the comparer decides the order.
            tree.TreeViewNodeSorter = new DataFilterTreeViewComparer();
            tree.Sort();

            // The order runs by year, then month, then day, so 2025/12/31 comes first though it
            // was added last.
            Assert.Equal(new[] { "2025/12/31", "2026/01/05", "2026/11/02" }, unit.Nodes.Cast<TreeNode>().Select(node => node.Text));
        }
    }
}
