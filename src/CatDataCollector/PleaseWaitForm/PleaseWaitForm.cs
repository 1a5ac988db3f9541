/*
 * Shows a small wait dialog with a message and an elapsed-time counter while other work runs. The
 * timer starts on Load, advances the counter a tenth of a second per tick, and is stopped by
 * Close(bool). Close and SetText can be called from a worker thread and move their work onto the
 * UI thread with Invoke; m_bClose carries a close request made before the form has loaded, and
 * FormClosing clears it.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CatCommon.ExceptionLog;
using CatCommon.LanguageData;

#endregion

namespace CatDataCollector.PleaseWaitForm
{
    public partial class PleaseWaitForm : Form
    {
        private bool m_bClose;
        /// <summary>
        /// Elapsed seconds shown by the counter, reset to zero on each Load.
        /// </summary>
        private float m_fTimer;

        public PleaseWaitForm()
        {
            m_bClose = false;
            InitializeComponent();
            m_fTimer = 0.0f;
        }

        private void PleaseWaitForm_Load(object sender, EventArgs e)
        {
            try
            {
                m_fTimer = 0.0f;
                m_lTimerValue.Text = "0.00.00.0";
                Localize(this, new EventArgs());
                m_xTimer.Enabled = true;
                // The work ended before the form was shown, so it closes at once.
                if (m_bClose)
                {
                    Close(m_bClose);
                }
            }
            catch (Exception xe)
            {
                ExceptionLog.Instance.Write("PleaseWaitForm::PleaseWaitForm_Load DataCollector.", xe);
            }
        }

        /// <summary>
        /// Replaces the counter and message texts with the values LanguageData.GetTagFromName
        /// returns for the given lookup arguments; an exception is logged instead of thrown.
        /// </summary>
        private void Localize(object sender, EventArgs e)
        {
            try
            {
                m_lTimerValue.Text = LanguageData.Instance.GetTagFromName("Resources1000.Longman Dictionary of Contemporary English", "0.00.00.0");
                m_lMessage.Text = LanguageData.Instance.GetTagFromName("Help500.Dictionary Help Topics", "0.02.13.0");
            }
            catch (Exception xe)
            {
                ExceptionLog.Instance.Write("PleaseWaitForm::Localize DataCollector.", xe);
            }
        }

        /// <summary>
        /// Sets the window caption; from another thread it runs the assignment on the UI thread
        /// through Invoke, and if the window handle does not exist yet the call returns without
        /// setting anything.
        /// </summary>
        public void SetText(string szText)
        {
            try
            {
                if (InvokeRequired)
                {
                    if (false == IsHandleCreated)
                        return;

                    MethodInvoker invoke = delegate { Text = szText; };
                    Invoke(invoke);
                }
                else
                    Text = szText;
            }
            catch (Exception xe)
            {
                ExceptionLog.Instance.Write("PleaseWaitForm::SetText", xe);
            }
        }

        /// <summary>
        /// Form-level shortcuts, received before child controls because the designer turns on
        /// KeyPreview: Ctrl+F2 opens help for the form's Tag and Ctrl+F3 shows the Tag in a message
        /// box; other keys pass through.
        /// </summary>
        private void PleaseWaitForm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Control)
                {
                    if (e.KeyCode == Keys.F2)
                    {
                        CatCommon.Utilities.Utilities.LaunchHelp(Tag.ToString());
                        e.Handled = true;
                    }
                    else if (e.KeyCode == Keys.F3)
                    {
                        MessageBox.Show(Tag.ToString(), "MID", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        e.Handled = true;
                    }
                }
            }
            catch (Exception xe)
            {
                ExceptionLog.Instance.Write("PleaseWaitForm::PleaseWaitForm_KeyDown DataCollector.", xe);
            }
        }

        /// <summary>
        /// This can be called from any thread, and Invoke blocks until the UI thread has closed the
        /// form. The timer stops first so that no tick fires during closing. The dialog result ends
        /// the modal loop even while another modal form is active, where Mono ignores Close; if
        /// the form has not shown yet, m_bClose closes it when it loads.
        /// </summary>
        public void Close(bool bClose)
        {
            try
            {
                if (InvokeRequired)
                {
                    if (false == IsHandleCreated)
                        return;

                    MethodInvoker invoke = delegate { m_bClose = bClose; m_xTimer.Enabled = false; DialogResult = DialogResult.OK; };
                    Invoke(invoke);
                }
                else
                {
                    m_bClose = bClose;
                    m_xTimer.Enabled = false;
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception xe)
            {
                ExceptionLog.Instance.Write("PleaseWaitForm::Close DataCollector.", xe);
            }
        }

        private void PleaseWaitForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Clears a pending close request so that, if this instance is shown again, Load does
            // not close it at once.
            m_bClose = false;
        }

        /// <summary>
        /// Each tick adds 0.1 s and formats hours, minutes, seconds and tenths; for example 3725.5
        /// gives hour 3725/3600=1, min 125/60=2, sec 125%60=5, dec 5, shown as 01.02.05.5.
        /// </summary>
        private void m_xTimer_Tick(object sender, EventArgs e)
        {
            m_fTimer += 0.1f;
            int hour = (int)m_fTimer / 3600;
            int min = (int)(m_fTimer % 3600) / 60;
            int sec = (int)(m_fTimer % 3600) % 60;
            int dec = (int)((m_fTimer - (int)m_fTimer) * 10);
            m_lTimerValue.Text = string.Format("{0}.{1}.{2}.{3}", hour.ToString("00"), min.ToString("00"), sec.ToString("00"), dec.ToString("0"));
        }

    }
}
