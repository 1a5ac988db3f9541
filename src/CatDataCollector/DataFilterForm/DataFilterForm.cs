using CatCommon.CatLoggingData;
using CatCommon.CommonData;
using CatCommon.ExceptionLog;
using CatCommon.LanguageData;
using CatCommon.SelectionData;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CatDataCollector.DataFilterForm
{
	/// <summary>
	/// Chooses the units and dates the grid shows: the units of the data folder's logging files
	/// and, beneath each, the dates of its records. OK saves the selection and raises the display
	/// event.
	/// </summary>
	public class DataFilterForm : Form
	{
		/// <summary>
		/// Level 0: all units, level 1: a unit's serial number, level 2: a date (year/month/day)
		/// </summary>
		private CustomTreeView TreeUnits;
		private Button ButtonOk;
		private Button ButtonCancel;
		/// <summary>
		/// Display changed event delegate
		/// </summary>
		private CatDataEvent.CatDataEvent.DisplayEventHandler DisplayEvent;

		public DataFilterForm()
		{
			try {
				InitializeComponent();
			} catch (Exception ex) {
				ExceptionLog.Instance.Write("CatDataCollector.DataFilterForm.DataFilterForm", ex);
			}
		}

		private void InitializeComponent()
		{
			TreeUnits = new CustomTreeView();
			ButtonOk = new Button();
			ButtonCancel = new Button();
			SuspendLayout();

			TreeUnits.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			TreeUnits.CheckBoxes = true;
			TreeUnits.Location = new Point(12, 12);
			TreeUnits.Name = "TreeUnits";
			TreeUnits.Size = new Size(260, 330);
			TreeUnits.TabIndex = 0;
			TreeUnits.TreeViewNodeSorter = new DataFilterTreeViewComparer();

			ButtonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			ButtonOk.Location = new Point(66, 352);
			ButtonOk.Size = new Size(100, 23);
			ButtonOk.TabIndex = 1;
			ButtonOk.UseVisualStyleBackColor = true;
			ButtonOk.Click += new EventHandler(ButtonOk_Click);

			ButtonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			ButtonCancel.DialogResult = DialogResult.Cancel;
			ButtonCancel.Location = new Point(172, 352);
			ButtonCancel.Size = new Size(100, 23);
			ButtonCancel.TabIndex = 2;
			ButtonCancel.UseVisualStyleBackColor = true;

			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.FromArgb(152, 180, 194);
			CancelButton = ButtonCancel;
			ClientSize = new Size(284, 387);
			Controls.Add(TreeUnits);
			Controls.Add(ButtonOk);
			Controls.Add(ButtonCancel);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "DataFilterForm";
			StartPosition = FormStartPosition.CenterParent;
			VisibleChanged += new EventHandler(DataFilterForm_VisibleChanged);
			ResumeLayout(false);
		}

		/// <summary>
		/// Each time the form shows, the tree is built again from the logging files and checked
		/// from the saved selection.
		/// </summary>
		private void DataFilterForm_VisibleChanged(object sender, EventArgs e)
		{
			try {
				if (!Visible) {
					return;
				}
				Text = LanguageData.Instance.GetTagFromName("DataFilterForm/Title", "Data Filter");
				ButtonOk.Text = LanguageData.Instance.GetTagFromName("DataFilterForm/Button_OK", "OK");
				ButtonCancel.Text = LanguageData.Instance.GetTagFromName("DataFilterForm/Button_Cancel", "Cancel");

				List<Selection> selections = new List<Selection>();
				SelectionData.Read(ref selections);

				TreeUnits.BeginUpdate();
				TreeUnits.Nodes.Clear();
				TreeNode root = TreeUnits.Nodes.Add(LanguageData.Instance.GetTagFromName("DataFilterForm/Units", "Units"));
				foreach (string loggingFile in CatData.Instance.LoggingData.SerialNumberFiles()) {
					// The serial number is cut from the file name as PopulateDataGrid cuts it.
					string innerFilename = Path.GetFileNameWithoutExtension(loggingFile);
					string serialNumber = innerFilename.Substring(3, 2) + "-" + innerFilename.Substring(5, innerFilename.Length - 5);
					TreeNode unit = root.Nodes.Add(serialNumber);

					CatLoggingData loggingData = new CatLoggingData();
					CatLoggingData.Read(loggingFile, ref loggingData);
					foreach (UnitLoggingData record in loggingData.UnitLoggingData) {
						string date = record == null ? string.Empty : record.LocatorData.DateRTC.ConvertDateToString(DateFormat.eYYYY_MM_DD);
						if (date.Length > 0 && !unit.Nodes.ContainsKey(date)) {
							unit.Nodes.Add(date, date);
						}
					}
				}
				TreeUnits.Sort();
				TreeUnits.ExpandAll();

				// Checks set in code cascade up only, so a unit is checked when all its dates are.
				foreach (TreeNode unit in root.Nodes) {
					Selection selection = selections.Find(sel => sel.Id == unit.Text);
					foreach (TreeNode date in unit.Nodes) {
						date.Checked = selection != null && selection.Dates.Contains(date.Text);
					}
				}
				TreeUnits.EndUpdate();
			} catch (Exception ex) {
				ExceptionLog.Instance.Write("CatDataCollector.DataFilterForm.DataFilterForm_VisibleChanged", ex);
			}
		}

		/// <summary>
		/// Saves the checked dates of each unit. With nothing checked, nothing is saved and the old
		/// selection stays.
		/// </summary>
		private void ButtonOk_Click(object sender, EventArgs e)
		{
			try {
				if (TreeUnits.HasCheckedNodes) {
					List<Selection> selections = new List<Selection>();
					foreach (TreeNode unit in TreeUnits.Nodes[0].Nodes) {
						Selection selection = new Selection();
						selection.Id = unit.Text;
						foreach (TreeNode date in unit.Nodes) {
							if (date.Checked) {
								selection.Dates.Add(date.Text);
							}
						}
						if (selection.Dates.Count > 0) {
							selections.Add(selection);
						}
					}
					SelectionData.Write(selections);
					DisplayEvent.Invoke(this, new EventArgs());
				}
				DialogResult = DialogResult.OK;
				Close();
			} catch (Exception ex) {
				ExceptionLog.Instance.Write("CatDataCollector.DataFilterForm.ButtonOk_Click", ex);
			}
		}

		public void SetDisplayEvent(CatDataEvent.CatDataEvent.DisplayEventHandler displayEvent)
		{
			DisplayEvent = displayEvent;
		}
	}
}
