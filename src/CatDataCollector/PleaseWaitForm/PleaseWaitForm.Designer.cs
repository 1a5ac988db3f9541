namespace CatDataCollector.PleaseWaitForm
{
    partial class PleaseWaitForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_xStatusStrip = new System.Windows.Forms.StatusStrip();
            this.m_lSpacer = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_lTimerValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_xTimer = new System.Windows.Forms.Timer(this.components);
            this.m_lMessage = new System.Windows.Forms.Label();
            this.m_xStatusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_xStatusStrip
            // 
            this.m_xStatusStrip.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(180)))), ((int)(((byte)(194)))));
            this.m_xStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_lSpacer,
            this.m_lTimerValue});
            this.m_xStatusStrip.Location = new System.Drawing.Point(0, 50);
            this.m_xStatusStrip.Name = "m_xStatusStrip";
            this.m_xStatusStrip.Size = new System.Drawing.Size(251, 22);
            this.m_xStatusStrip.SizingGrip = false;
            this.m_xStatusStrip.TabIndex = 2;
            this.m_xStatusStrip.Text = "statusStrip1";
            // 
            // m_lSpacer
            // 
            this.m_lSpacer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(180)))), ((int)(((byte)(194)))));
            this.m_lSpacer.Name = "m_lSpacer";
            this.m_lSpacer.Size = new System.Drawing.Size(171, 17);
            this.m_lSpacer.Spring = true;
            // 
            // m_lTimerValue
            // 
            this.m_lTimerValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lTimerValue.ForeColor = System.Drawing.Color.White;
            this.m_lTimerValue.Name = "m_lTimerValue";
            this.m_lTimerValue.Size = new System.Drawing.Size(65, 17);
            this.m_lTimerValue.Text = "0.00.00.0";
            // 
            // m_xTimer
            // 
            this.m_xTimer.Tick += new System.EventHandler(this.m_xTimer_Tick);
            // 
            // m_lMessage
            // 
            this.m_lMessage.BackColor = System.Drawing.Color.White;
            this.m_lMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lMessage.ForeColor = System.Drawing.Color.Black;
            this.m_lMessage.Location = new System.Drawing.Point(0, 0);
            this.m_lMessage.Name = "m_lMessage";
            this.m_lMessage.Size = new System.Drawing.Size(251, 50);
            this.m_lMessage.TabIndex = 3;
            this.m_lMessage.Text = "Please wait...";
            this.m_lMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PleaseWaitForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.GhostWhite;
            this.ClientSize = new System.Drawing.Size(251, 72);
            this.ControlBox = false;
            this.Controls.Add(this.m_lMessage);
            this.Controls.Add(this.m_xStatusStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PleaseWaitForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Tag = "PleaseWaitForm";
            this.Text = "Please Wait";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PleaseWaitForm_FormClosing);
            this.Load += new System.EventHandler(this.PleaseWaitForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PleaseWaitForm_KeyDown);
            this.m_xStatusStrip.ResumeLayout(false);
            this.m_xStatusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.StatusStrip m_xStatusStrip;
        private System.Windows.Forms.ToolStripStatusLabel m_lSpacer;
        private System.Windows.Forms.ToolStripStatusLabel m_lTimerValue;
        private System.Windows.Forms.Timer m_xTimer;
        private System.Windows.Forms.Label m_lMessage;
    }
}
