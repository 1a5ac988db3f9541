// Stand-in for CatCommon's KMLOptionsForm (the maker's shared library, not to be had): a plain
// list of the KML settings that the export reads, edited in place and saved to CatRegistry.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CatCommon.KMLOptionsForm
{
    public class KMLOptionsForm : Form
    {
        private readonly DataGridView mSettings = new DataGridView();
        private readonly Button mOk = new Button();
        private readonly Button mCancel = new Button();

        public KMLOptionsForm()
        {
            Text = "KML Options";
            ClientSize = new System.Drawing.Size(420, 480);
            StartPosition = FormStartPosition.CenterParent;

            mSettings.Dock = DockStyle.Fill;
            mSettings.AllowUserToAddRows = false;
            mSettings.AllowUserToDeleteRows = false;
            mSettings.RowHeadersVisible = false;
            mSettings.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            mSettings.Columns.Add("Setting", "Setting");
            mSettings.Columns.Add("Value", "Value");
            mSettings.Columns[0].ReadOnly = true;
            foreach (KeyValuePair<string, string> setting in CatRegistry.CatRegistry.KmlDefaults)
            {
                mSettings.Rows.Add(setting.Key, CatRegistry.CatRegistry.Instance.GetValue(setting.Key, setting.Value));
            }

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            mCancel.Text = "Cancel";
            mCancel.DialogResult = DialogResult.Cancel;
            mOk.Text = "OK";
            mOk.Click += new EventHandler(OnOkClick);
            buttons.Controls.Add(mCancel);
            buttons.Controls.Add(mOk);

            Controls.Add(mSettings);
            Controls.Add(buttons);
            AcceptButton = mOk;
            CancelButton = mCancel;
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            mSettings.EndEdit();
            foreach (DataGridViewRow row in mSettings.Rows)
            {
                CatRegistry.CatRegistry.Instance.SetValue((string)row.Cells[0].Value, Convert.ToString(row.Cells[1].Value));
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
