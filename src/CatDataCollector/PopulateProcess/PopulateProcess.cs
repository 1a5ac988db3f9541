using System.Threading;
using CatCommon.ExceptionLog;

namespace CatDataCollector.PopulateProcess
{
    public class PopulateProcess
    {
        // Populate process threads
        private ManualResetEvent mEventStopRequest;
        private ManualResetEvent mEventStopped;
        private CatDataForm mForm;

        /// <summary>
        /// Initialise Populate process threads
        /// </summary>
        /// <param name="eventStop"></param>
        /// <param name="eventStopped"></param>
        /// <param name="form"></param>
        public PopulateProcess(ManualResetEvent eventStop, ManualResetEvent eventStopped, CatDataForm form)
        {
            mEventStopRequest = eventStop;
            mEventStopped = eventStopped;
            mForm = form;
        }

        /// <summary>
        /// Run Populate process
        /// </summary>
        public void Run()
        {
            try
            {
                // Populate datagrid
                mForm.PopulateDataGrid();
            }
            catch (System.Exception ex)
            {
                ExceptionLog.Instance.Write("Exception in PopulateProcess::Run: ", ex);
            }
            finally
            {
                // Finish the thread when the initial data has been collected
                if (mForm != null && mForm.IsHandleCreated)
                {
                    mForm.Invoke(mForm.mPopulateThreadFinished, null);
                }
            }
        }

        /// <summary>
        /// Checks whether a stop has been requested and, if so, signals that the thread has stopped
        /// </summary>
        /// <returns></returns>
        private bool NeedStop()
        {
            if (mEventStopRequest.WaitOne(0, true))
            {
                mEventStopped.Set();
                return true;
            }
            return false;
        }
    }
}
