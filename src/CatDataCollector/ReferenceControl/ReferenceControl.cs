/*
 * Collects three single-line text entries (log reference, plant number and free text), each with a
 * small clear button set inside its right edge. When the OK button is clicked or Return is
 * pressed, it passes the trimmed values to whichever handlers were registered through
 * SetReferenceEvent. The constructor lets InitializeComponent build the designer controls first,
 * then adds the clear buttons, because their size and position come from the text boxes' client
 * areas. Load swaps the design-time captions for language lookups, and each time the control is
 * shown the caret moves to the end of the log reference. Most methods catch their exceptions and
 * log them instead of throwing.
 */
namespace CatDataCollector.ReferenceControl
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using CatDataCollector.CatDataEvent;
    using CatCommon.ExceptionLog;
    using CatCommon.LanguageData;

    public class ReferenceControl : System.Windows.Forms.UserControl
    {
        #region private data members

        // Callback event for a user reference input
        private event CatDataEvent.ReferenceEventHandler mReferenceEvent;

        // Indicates whether a mReferenceEvent callback is active
        private bool mbReferenceEventActive = false;

        // Button to clear log reference
        private System.Windows.Forms.Button mclearButton;

        // Button to clear plant number
        private System.Windows.Forms.Button mclearPlantButton;

        // Button to clear free text
        private System.Windows.Forms.Button mclearTextButton;
        /// <summary>
        /// Owns the image list built in InitializeComponent and is disposed with it in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Button mbtReference;
        /// <summary>
        /// Holds the icons; image 0 is shown on all three clear buttons, and the same list is also
        /// given to the OK button.
        /// </summary>
        private ImageList imageList;

        // Text box registering log reference input from user
        private System.Windows.Forms.RichTextBox tbReference;

        // Text box registering plant number
        private System.Windows.Forms.RichTextBox tbPlantNumber;

        // Text box registering free text
        private System.Windows.Forms.RichTextBox tbText;

        // Label for log reference textbox
        private System.Windows.Forms.Label txtLabelReference;

        // Label for plant number textbox
        private System.Windows.Forms.Label txtLabelPlantNumber;

        // Label for free text textbox
        private System.Windows.Forms.Label txtLabelText;

        #endregion

        public ReferenceControl()
        {
            try
            {
                // Must run before anything else here, because the text boxes are null until it
                // does. Sizing a clear button against a null box would throw, and the control
                // would then end up with no clear buttons.
                InitializeComponent();

                // Stays false until SetReferenceEvent registers a handler. ButtonRefOnClick checks
                // it so that it never invokes an empty event.
                mbReferenceEventActive = false;

                // Set up the clear button inside the reference textbox
                mclearButton = new System.Windows.Forms.Button();
                // Makes the button two pixels taller than the text area and places it at y = -1,
                // so it covers the box from one pixel above to one pixel below. The x position
                // pins its 25-pixel width to the right edge; for example, a client width of 282
                // gives x = 257.
                mclearButton.Size = new System.Drawing.Size(25, tbReference.ClientSize.Height + 2);
                mclearButton.Location = new System.Drawing.Point(tbReference.ClientSize.Width - mclearButton.Width, -1);
                mclearButton.Cursor = System.Windows.Forms.Cursors.Default;
                mclearButton.BackColor = System.Drawing.Color.Transparent;
                mclearButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
                mclearButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
                mclearButton.FlatAppearance.BorderSize = 1;
                mclearButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
                mclearButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightBlue;
                mclearButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                mclearButton.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
                mclearButton.ImageIndex = 0;
                mclearButton.ImageList = this.imageList;
                mclearButton.UseVisualStyleBackColor = false;
                // Keeps Tab moving between the three text boxes and the OK button, skipping the
                // clear buttons.
                mclearButton.TabStop = false;
                // Being a child of the text box, the button is positioned relative to that box and
                // moves with it.
                tbReference.Controls.Add(mclearButton);
                mclearButton.Click += new System.EventHandler(this.ButtonClearOnClick);

                // Set up the clear button inside the plant number textbox
                mclearPlantButton = new System.Windows.Forms.Button();
                // Same layout as the reference clear button, measured against the plant number
                // box.
                mclearPlantButton.Size = new System.Drawing.Size(25, tbPlantNumber.ClientSize.Height + 2);
                mclearPlantButton.Location = new System.Drawing.Point(tbPlantNumber.ClientSize.Width - mclearPlantButton.Width, -1);
                mclearPlantButton.Cursor = System.Windows.Forms.Cursors.Default;
                mclearPlantButton.BackColor = System.Drawing.Color.Transparent;
                mclearPlantButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
                mclearPlantButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
                mclearPlantButton.FlatAppearance.BorderSize = 1;
                mclearPlantButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
                mclearPlantButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightBlue;
                mclearPlantButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                mclearPlantButton.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
                mclearPlantButton.ImageIndex = 0;
                mclearPlantButton.ImageList = this.imageList;
                mclearPlantButton.UseVisualStyleBackColor = false;
                mclearPlantButton.TabStop = false;
                tbPlantNumber.Controls.Add(mclearPlantButton);
                mclearPlantButton.Click += new System.EventHandler(this.ButtonClearPlantOnClick);

                // Set up the clear button inside the free text textbox
                mclearTextButton = new System.Windows.Forms.Button();
                // Same layout again, measured against the free text box.
                mclearTextButton.Size = new System.Drawing.Size(25, tbText.ClientSize.Height + 2);
                mclearTextButton.Location = new System.Drawing.Point(tbText.ClientSize.Width - mclearTextButton.Width, -1);
                mclearTextButton.Cursor = System.Windows.Forms.Cursors.Default;
                mclearTextButton.BackColor = System.Drawing.Color.Transparent;
                mclearTextButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
                mclearTextButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
                mclearTextButton.FlatAppearance.BorderSize = 1;
                mclearTextButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
                mclearTextButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightBlue;
                mclearTextButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                mclearTextButton.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
                mclearTextButton.ImageIndex = 0;
                mclearTextButton.ImageList = this.imageList;
                mclearTextButton.UseVisualStyleBackColor = false;
                mclearTextButton.TabStop = false;
                tbText.Controls.Add(mclearTextButton);
                mclearTextButton.Click += new System.EventHandler(this.ButtonClearTextOnClick);
            }
            catch (Exception ex)
            {
                // A failure at any step stops the rest of the set-up, so the buttons that come
                // after it are never created.
                ExceptionLog.Instance.Write("Exception in ReferenceControl constructor: ", ex);
            }
        }

        /// <summary>
        /// Wired to Load in InitializeComponent. It runs before the control is first shown and
        /// replaces the hard-coded English captions.
        /// </summary>
        private void ReferenceControl_Load(object sender, EventArgs e)
        {
            try
            {
                // Set the labels using language data
                mbtReference.Text = LanguageData.Instance.GetTagFromName("ReferenceControl", "OK");
                txtLabelReference.Text = LanguageData.Instance.GetTagFromName("ReferenceControl", "Log Reference");
                txtLabelPlantNumber.Text = LanguageData.Instance.GetTagFromName("ReferenceControl", "Plant Number");
                txtLabelText.Text = LanguageData.Instance.GetTagFromName("ReferenceControl", "Free Text");
            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("Exception in ReferenceControl_Load: ", ex);
            }
        }

        /// <summary>
        /// Called whenever the control becomes visible, and also callable by the owner.
        /// </summary>
        public void SetFocus()
        {
            try
            {
                // Set the control to the log reference control and focus on the possible input
                this.ActiveControl = tbReference;
                tbReference.Focus();
                // Puts the caret after the last character with nothing selected, so new typing
                // appends instead of replacing.
                tbReference.Select(tbReference.Text.Length, 0);
            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("Exception in ReferenceControl::SetFocus: ", ex);
            }
        }

        /// <summary>
        /// Initialises the callback events required
        /// </summary>
        /// <param name="referenceEvent"></param>
        public void SetReferenceEvent(CatDataEvent.ReferenceEventHandler referenceEvent)
        {
            try
            {
                // Set before the handler is added. Because += is used, calling this twice
                // registers both handlers, and each click then fires both.
                mbReferenceEventActive = true;

                // Register for callback events
                this.mReferenceEvent += new CatDataEvent.ReferenceEventHandler(referenceEvent);
            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("Exception in ReferenceControl::SetReferenceEvent: ", ex);
            }
        }

        /// <summary>
        /// Overrides what happens when keys are pressed so we can tell if the return key has been pressed
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Return arrives here as a dialog key while any child has focus, so it triggers the
            // same path as clicking OK.
            if (keyData == Keys.Return)
            {
                // If the return key has been pressed perform the OK button click
                mbtReference.PerformClick();
            }

            // The base call still runs after the click, so the result returned comes from the base
            // class.
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Functions to set a log reference, plant number and free text
        /// </summary>
        /// <param name="szLogReference"></param>
        /// <param name="szPlantNumber"></param>
        /// <param name="szFreeText"></param>
        public void Set(string szLogReference, string szPlantNumber, string szFreeText)
        {
            try
            {
                // Trim throws on a null argument and the exception is caught below. Boxes already
                // assigned keep their new text: a null szPlantNumber, for example, updates
                // tbReference but leaves the other two boxes unchanged.
                tbReference.Text = szLogReference.Trim();
                tbPlantNumber.Text = szPlantNumber.Trim();
                tbText.Text = szFreeText.Trim();

                // Ensure the user can see the log reference if it is too long
                tbReference.SelectionStart = tbReference.TextLength;
                tbReference.ScrollToCaret();
            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("Exception in ReferenceControl::Set: ", ex);
            }
        }

        private void ButtonRefOnClick(object sender, EventArgs e)
        {
            try
            {
                // If no handler has been registered, a click or Return does nothing.
                if (mbReferenceEventActive)
                {
                    // Fire callback event, passing log reference, plant number and free text specified, removing leading and trailing spaces
                    string szLogReference = tbReference.Text.Trim();
                    string szPlantNumber = tbPlantNumber.Text.Trim();
                    string szFreeText = tbText.Text.Trim();

                   // Invoke the callback event
                    mReferenceEvent(this, new CatDataEvent.ReferenceEventArgs(szLogReference, szPlantNumber, szFreeText));
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("Exception in ReferenceControl::ButtonRefOnClick: ", ex);
            }
        }

        private void ButtonClearOnClick(object sender, EventArgs e)
        {
            try
            {
                // Empties only this box; registered handlers are not notified.
                tbReference.Clear();
            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("Exception in ReferenceControl::ButtonClearOnClick: ", ex);
            }
        }

        private void ButtonClearPlantOnClick(object sender, EventArgs e)
        {
            try
            {
                // Clears only the plant number box, without raising the reference event.
                tbPlantNumber.Clear();
            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("Exception in ReferenceControl::ButtonClearOnClick: ", ex);
            }
        }

        private void ButtonClearTextOnClick(object sender, EventArgs e)
        {
            try
            {
                // Clears only the free text box, without raising the reference event.
                tbText.Clear();
            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("Exception in ReferenceControl::ButtonClearOnClick: ", ex);
            }
        }

        /// <summary>
        /// Focuses the log reference input when the control becomes visible
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void referenceControl_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                // VisibleChanged fires on hide as well as show, so focus is only moved when the
                // control appears.
                if (this.Visible == true)
                {
                    // Focus on the log reference input
                    SetFocus();
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("Exception in ReferenceControl::referenceControl_VisibleChanged: ", ex);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Managed components are released only on an explicit Dispose. The finaliser path
            // passes false and leaves them alone.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            // Always called so the base control releases its own window handle and resources.
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReferenceControl));
            this.tbReference = new System.Windows.Forms.RichTextBox();
            this.mbtReference = new System.Windows.Forms.Button();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.tbPlantNumber = new System.Windows.Forms.RichTextBox();
            this.tbText = new System.Windows.Forms.RichTextBox();
            this.txtLabelReference = new System.Windows.Forms.Label();
            this.txtLabelPlantNumber = new System.Windows.Forms.Label();
            this.txtLabelText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tbReference
            // 
            this.tbReference.Location = new System.Drawing.Point(3, 31);
            this.tbReference.MaxLength = 40;
            this.tbReference.Multiline = false;
            this.tbReference.Name = "tbReference";
            this.tbReference.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.tbReference.Size = new System.Drawing.Size(286, 23);
            this.tbReference.TabIndex = 1;
            this.tbReference.Text = "";
            // 
            // mbtReference
            // 
            this.mbtReference.FlatAppearance.BorderColor = System.Drawing.Color.GhostWhite;
            this.mbtReference.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightBlue;
            this.mbtReference.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Gainsboro;
            this.mbtReference.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.mbtReference.ImageList = this.imageList;
            this.mbtReference.Location = new System.Drawing.Point(3, 3);
            this.mbtReference.Name = "mbtReference";
            this.mbtReference.Size = new System.Drawing.Size(80, 25);
            this.mbtReference.TabIndex = 4;
            this.mbtReference.Text = "OK";
            this.mbtReference.UseVisualStyleBackColor = true;
            this.mbtReference.Click += new System.EventHandler(this.ButtonRefOnClick);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.White;
            this.imageList.Images.SetKeyName(0, "DeleteItem");
            this.imageList.Images.SetKeyName(1, "Delete.bmp");
            // 
            // tbPlantNumber
            // 
            this.tbPlantNumber.Location = new System.Drawing.Point(3, 73);
            this.tbPlantNumber.MaxLength = 40;
            this.tbPlantNumber.Multiline = false;
            this.tbPlantNumber.Name = "tbPlantNumber";
            this.tbPlantNumber.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.tbPlantNumber.Size = new System.Drawing.Size(286, 23);
            this.tbPlantNumber.TabIndex = 2;
            this.tbPlantNumber.Text = "";
            // 
            // tbText
            // 
            this.tbText.Location = new System.Drawing.Point(3, 115);
            this.tbText.MaxLength = 40;
            this.tbText.Multiline = false;
            this.tbText.Name = "tbText";
            this.tbText.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.tbText.Size = new System.Drawing.Size(286, 23);
            this.tbText.TabIndex = 3;
            this.tbText.Text = "";
            // 
            // txtLabelReference
            // 
            this.txtLabelReference.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLabelReference.AutoSize = true;
            this.txtLabelReference.Location = new System.Drawing.Point(205, 15);
            this.txtLabelReference.Name = "txtLabelReference";
            this.txtLabelReference.Size = new System.Drawing.Size(84, 13);
            this.txtLabelReference.TabIndex = 0;
            this.txtLabelReference.Text = "Log Reference";
            // 
            // txtLabelPlantNumber
            // 
            this.txtLabelPlantNumber.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLabelPlantNumber.AutoSize = true;
            this.txtLabelPlantNumber.Location = new System.Drawing.Point(212, 57);
            this.txtLabelPlantNumber.Name = "txtLabelPlantNumber";
            this.txtLabelPlantNumber.Size = new System.Drawing.Size(77, 13);
            this.txtLabelPlantNumber.TabIndex = 0;
            this.txtLabelPlantNumber.Text = "Plant Number";
            // 
            // txtLabelText
            // 
            this.txtLabelText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLabelText.AutoSize = true;
            this.txtLabelText.Location = new System.Drawing.Point(231, 99);
            this.txtLabelText.Name = "txtLabelText";
            this.txtLabelText.Size = new System.Drawing.Size(58, 13);
            this.txtLabelText.TabIndex = 0;
            this.txtLabelText.Text = "Free Text";
            // 
            // ReferenceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.txtLabelText);
            this.Controls.Add(this.txtLabelPlantNumber);
            this.Controls.Add(this.txtLabelReference);
            this.Controls.Add(this.tbText);
            this.Controls.Add(this.tbPlantNumber);
            this.Controls.Add(this.mbtReference);
            this.Controls.Add(this.tbReference);
            this.Name = "ReferenceControl";
            this.Size = new System.Drawing.Size(292, 142);
            this.Load += new System.EventHandler(this.ReferenceControl_Load);
            this.VisibleChanged += new System.EventHandler(this.referenceControl_VisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion           
    }
}
