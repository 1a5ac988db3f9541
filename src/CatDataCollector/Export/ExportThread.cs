/*
 * Calls the form's Output on the caller's thread and logs any exception it throws. Afterwards it
 * calls the form's mExportThreadFinished through Invoke, which runs it on the form's UI thread.
 * ExportThreadStop checks the stop event without waiting.
 */
using System;
using System.Threading;
using CatCommon.ExceptionLog;

namespace CatDataCollector.Export
{
    public class ExportThread
    {
        private ManualResetEvent m_EventStop;
        private ManualResetEvent m_EventStopped;
        private CatDataForm m_Form;

        public ExportThread(ManualResetEvent eventStop, ManualResetEvent eventStopped, CatDataForm form)
        {
            m_EventStop = eventStop;
            m_EventStopped = eventStopped;
            m_Form = form;
        }

        public void Run()
        {
            try
            {
                m_Form.Output();
            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write(EmbeddedResources.StringTable.ReadString(1), ex);
            }
            finally
            {
                // Invoke needs a window handle, so the finish callback is skipped when the form
                // has none.
                if (m_Form != null && m_Form.IsHandleCreated)
                    m_Form.Invoke(m_Form.mExportThreadFinished);
            }
        }

        private bool ExportThreadStop()
        {
            // A zero timeout makes this a poll that returns at once, and a set stop event is
            // answered by setting the stopped event.
            if (m_EventStop.WaitOne(0, true))
            {
                m_EventStopped.Set();
                return true;
            }
            else
                return false;
        }

    }

}
