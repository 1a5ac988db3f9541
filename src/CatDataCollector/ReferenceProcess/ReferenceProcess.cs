/*
 * Runs the reference-data load for a CatDataForm, meant for a worker thread: Run asks the form to
 * fill its grid, logs any exception with a message from the embedded string table, and then
 * signals the form through its mReferenceThreadFinished delegate.
 */
namespace CatDataCollector.ReferenceProcess
{
    public class ReferenceProcess
    {
        private System.Threading.ManualResetEvent mEventStop;
        private System.Threading.ManualResetEvent mEventStopped;
        private CatDataForm mForm;
        
        //Constructor
        public ReferenceProcess(System.Threading.ManualResetEvent eventStop, System.Threading.ManualResetEvent eventStopped, CatDataForm form)
        {
            mEventStop = eventStop;
            mEventStopped = eventStopped;
            mForm = form;
        }

        public void Run()
        {
            try
            {
                this.mForm.PopulateDataGridWithReference();
            }
            catch (System.Exception exc)
            {
                CatCommon.ExceptionLog.ExceptionLog.Instance.Write(EmbeddedResources.StringTable.ReadString(18611), exc);
            }
            finally
            {
                // Invoke needs a created window handle, so a form that was closed or never shown
                // gets no completion call instead of throwing from the finally block.
                if (this.mForm != null && this.mForm.IsHandleCreated)
                {
                    this.mForm.Invoke(this.mForm.mReferenceThreadFinished);
                }
            }
        }


        /// <summary>
        /// Polls the stop event without blocking; when a stop was requested it sets the stopped
        /// event so the waiting side sees the worker acknowledge, and returns true.
        /// </summary>
        private bool CancelQuery()
        {
            if (!mEventStop.WaitOne(0, true))
                return false;

            mEventStopped.Set();
            return true;
        }
    }
}
