/*
 * Shows the fields of the shared DataCollectionData in their overall order, lets the user check
 * and reorder them, and on OK writes each field's visibility, overall index and display index back
 * before saving and raising the display event. Populate is public and is not called from Load, so
 * the caller fills the list before showing the form, and SetDisplayEvent supplies the delegate
 * that OK invokes. Changes to the shared data that are not confirmed with OK are undone when the
 * form closes, by reading the stored XML again.
 */
using CatCommon.ExceptionLog;
using CatCommon.LanguageData;
using CatDataCollector.DataCollectionData;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CatDataCollector.FieldChooserForm
{
	/// <summary>
	/// Chooses which of the grid's fields show and in what order. OK stores the choice in
	/// CatDataCollection.xml and raises the display event.
	/// </summary>
	public class FieldChooserForm : Form
	{
		/// <summary>
		/// The fields in their order, checked when shown
		/// </summary>
		private ExtCheckedListBox.ExtCheckedListBox ListFields;
		private Button ButtonTop;
		private Button ButtonUp;
		private Button ButtonDown;
		private Button ButtonBottom;
		private Button ButtonAll;
		private Button ButtonNone;
		private Button ButtonDefault;
		private Button ButtonOk;
		private Button ButtonCancel;
		/// <summary>
		/// Display changed event delegate
		/// </summary>
		private CatDataEvent.CatDataEvent.DisplayEventHandler DisplayEvent;

		/// <summary>
		/// A failure while building the controls is logged, not thrown.
		/// </summary>
		public FieldChooserForm()
		{
			try {
				InitializeComponent();
			} catch (Exception ex) {
				ExceptionLog.Instance.Write("CatDataCollector.FieldChooserForm.FieldChooserForm", ex);
			}
		}

		/// <summary>
		/// In the loop over the seven side buttons, those after the fourth (All, None, Default) get
		/// an extra 20 pixels, which sets them apart from the move buttons; for ButtonAll, i is 4,
		/// so y = 12 + 4 * 31 + 20 = 156.
		/// </summary>
		private void InitializeComponent()
		{
			ListFields = new ExtCheckedListBox.ExtCheckedListBox();
			ButtonTop = new Button();
			ButtonUp = new Button();
			ButtonDown = new Button();
			ButtonBottom = new Button();
			ButtonAll = new Button();
			ButtonNone = new Button();
			ButtonDefault = new Button();
			ButtonOk = new Button();
			ButtonCancel = new Button();
			SuspendLayout();

			ListFields.FormattingEnabled = true;
			ListFields.Location = new Point(12, 12);
			ListFields.Name = "ListFields";
			ListFields.Size = new Size(230, 364);
			ListFields.TabIndex = 0;

			Button[] buttons = { ButtonTop, ButtonUp, ButtonDown, ButtonBottom, ButtonAll, ButtonNone, ButtonDefault };
			for (int i = 0; i < buttons.Length; i++) {
				buttons[i].Location = new Point(254, 12 + i * 31 + (i > 3 ? 20 : 0));
				buttons[i].Size = new Size(100, 23);
				buttons[i].TabIndex = i + 1;
				buttons[i].UseVisualStyleBackColor = true;
			}
			ButtonTop.Click += new EventHandler(ButtonTop_Click);
			ButtonUp.Click += new EventHandler(ButtonUp_Click);
			ButtonDown.Click += new EventHandler(ButtonDown_Click);
			ButtonBottom.Click += new EventHandler(ButtonBottom_Click);
			ButtonAll.Click += new EventHandler(ButtonAll_Click);
			ButtonNone.Click += new EventHandler(ButtonNone_Click);
			ButtonDefault.Click += new EventHandler(ButtonDefault_Click);

			ButtonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			ButtonOk.Location = new Point(254, 322);
			ButtonOk.Size = new Size(100, 23);
			ButtonOk.TabIndex = 8;
			ButtonOk.UseVisualStyleBackColor = true;
			ButtonOk.Click += new EventHandler(ButtonOk_Click);

			ButtonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			ButtonCancel.DialogResult = DialogResult.Cancel;
			ButtonCancel.Location = new Point(254, 353);
			ButtonCancel.Size = new Size(100, 23);
			ButtonCancel.TabIndex = 9;
			ButtonCancel.UseVisualStyleBackColor = true;

			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.FromArgb(152, 180, 194);
			AcceptButton = ButtonOk;
			CancelButton = ButtonCancel;
			ClientSize = new Size(366, 390);
			Controls.Add(ListFields);
			Controls.AddRange(buttons);
			Controls.Add(ButtonOk);
			Controls.Add(ButtonCancel);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FieldChooserForm";
			StartPosition = FormStartPosition.CenterParent;
			Load += new EventHandler(FieldChooserForm_Load);
			FormClosed += new FormClosedEventHandler(FieldChooserForm_FormClosed);
			ResumeLayout(false);
		}

		private void FieldChooserForm_Load(object sender, EventArgs e)
		{
			try {
				// Each caption comes from the language data and falls back to the English text
				// given here.
				Text = LanguageData.Instance.GetTagFromName("FieldChooserForm/Title", "Select Columns");
				ButtonTop.Text = LanguageData.Instance.GetTagFromName("FieldChooserForm/Button_Top", "Top");
				ButtonUp.Text = LanguageData.Instance.GetTagFromName("FieldChooserForm/Button_Up", "Up");
				ButtonDown.Text = LanguageData.Instance.GetTagFromName("FieldChooserForm/Button_Down", "Down");
				ButtonBottom.Text = LanguageData.Instance.GetTagFromName("FieldChooserForm/Button_Bottom", "Bottom");
				ButtonAll.Text = LanguageData.Instance.GetTagFromName("FieldChooserForm/Button_All", "All");
				ButtonNone.Text = LanguageData.Instance.GetTagFromName("FieldChooserForm/Button_None", "None");
				ButtonDefault.Text = LanguageData.Instance.GetTagFromName("FieldChooserForm/Button_Default", "Default");
				ButtonOk.Text = LanguageData.Instance.GetTagFromName("FieldChooserForm/Button_OK", "OK");
				ButtonCancel.Text = LanguageData.Instance.GetTagFromName("FieldChooserForm/Button_Cancel", "Cancel");
			} catch (Exception ex) {
				ExceptionLog.Instance.Write("CatDataCollector.FieldChooserForm.FieldChooserForm_Load", ex);
			}
		}

		/// <summary>
		/// Lists the fields in their overall order, checked when visible.
		/// </summary>
		public void Populate()
		{
			try {
				ListFields.Items.Clear();
				// Items are added by overall index, 0 to Count - 1, so the list's positions match
				// the order that OK stores back.
				for (int i = 0; i < DataCollectionData.DataCollectionData.Instance.Count; i++) {
					DataCollectionElement element = DataCollectionData.DataCollectionData.Instance.GetElementFromOverallIndex(i);
					ListFields.AddItem(element.Name, element.Visible);
				}
				// Default is offered only when the fields are not already in their default state.
				ButtonDefault.Enabled = !DataCollectionData.DataCollectionData.Instance.Default;
			} catch (Exception ex) {
				ExceptionLog.Instance.Write("CatDataCollector.FieldChooserForm.Populate", ex);
			}
		}

		private void ButtonTop_Click(object sender, EventArgs e)
		{
			// Moving items changes only the list; the new order counts only once OK reads it.
			ListFields.MoveSelectedItem(ExtCheckedListBox.ExtCheckedListBox.Direction.TOP);
		}

		private void ButtonUp_Click(object sender, EventArgs e)
		{
			ListFields.MoveSelectedItem(ExtCheckedListBox.ExtCheckedListBox.Direction.UP);
		}

		private void ButtonDown_Click(object sender, EventArgs e)
		{
			ListFields.MoveSelectedItem(ExtCheckedListBox.ExtCheckedListBox.Direction.DOWN);
		}

		private void ButtonBottom_Click(object sender, EventArgs e)
		{
			ListFields.MoveSelectedItem(ExtCheckedListBox.ExtCheckedListBox.Direction.BOTTOM);
		}

		private void ButtonAll_Click(object sender, EventArgs e)
		{
			// All and None check or clear every item in the list; nothing is stored until OK.
			ListFields.SetAllItemsChecked(true);
		}

		private void ButtonNone_Click(object sender, EventArgs e)
		{
			ListFields.SetAllItemsChecked(false);
		}

		/// <summary>
		/// Every field back, in its first order. Nothing is stored before OK.
		/// </summary>
		private void ButtonDefault_Click(object sender, EventArgs e)
		{
			try {
				// Reset changes the shared in-memory data at once; FormClosed reads the XML again
				// if the form is closed without OK.
				DataCollectionData.DataCollectionData.Instance.Reset();
				Populate();
			} catch (Exception ex) {
				ExceptionLog.Instance.Write("CatDataCollector.FieldChooserForm.ButtonDefault_Click", ex);
			}
		}

		/// <summary>
		/// The list's order becomes the overall order. The checked fields take the display indexes
		/// 0 to n-1 in that order, which ApplyFieldSelection reads, and the others follow them.
		/// </summary>
		private void ButtonOk_Click(object sender, EventArgs e)
		{
			try {
				int nDisplayIndex = 0;
				// Hidden fields number from the checked count upward; with five items of which 1
				// and 3 are checked, items 0, 2 and 4 get 2, 3 and 4, while items 1 and 3 get 0
				// and 1.
				int nHiddenIndex = ListFields.CheckedItems.Count;
				for (int i = 0; i < ListFields.Items.Count; i++) {
					bool bVisible = ListFields.GetItemChecked(i);
					DataCollectionData.DataCollectionData.Instance.SetElementAttributesFromName(ListFields.Items[i].ToString(), bVisible, i, bVisible ? nDisplayIndex++ : nHiddenIndex++);
				}
				DataCollectionData.DataCollectionData.Instance.WriteXML();

				// DialogResult is set before Close, so FormClosed sees OK and keeps the data just
				// written.
				DialogResult = DialogResult.OK;
				DisplayEvent.Invoke(this, new EventArgs());
				Close();
			} catch (Exception ex) {
				ExceptionLog.Instance.Write("CatDataCollector.FieldChooserForm.ButtonOk_Click", ex);
			}
		}

		/// <summary>
		/// Closed without OK: the stored choice is read again, so a default asked for is dropped.
		/// </summary>
		private void FieldChooserForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (DialogResult != DialogResult.OK) {
				// This drops any in-memory change, such as one made by Default, that was never
				// saved.
				DataCollectionData.DataCollectionData.Instance.ReadXML();
			}
		}

		public void SetDisplayEvent(CatDataEvent.CatDataEvent.DisplayEventHandler displayEvent)
		{
			DisplayEvent = displayEvent;
		}
	}
}
