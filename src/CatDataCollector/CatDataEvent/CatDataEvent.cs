namespace CatDataCollector.CatDataEvent
{
    using System;

    public class CatDataEvent
    {
        /// <summary>
        /// Units of a GPS altitude
        /// </summary>
        public enum eAltitudeUnits
        {
            enMetres
        }

        /// <summary>
        /// Args for the display callback event (no args)
        /// </summary>
        public delegate void DisplayEventHandler(object source, EventArgs e);

        /// <summary>
        /// Args for reference callback event
        /// </summary>
        public delegate void ReferenceEventHandler(object source, ReferenceEventArgs e);

        /// <summary>
        /// Args for output callback event
        /// </summary>
        public delegate void OutputEventHandler(object source, OutputEventArgs e);

        /// <summary>
        /// Args for cancel callback event (no args)
        /// </summary>
        public delegate void CancelEventHandler(object source, EventArgs e);

        /// <summary>
        /// Arguments relating to output event
        /// </summary>
        public class OutputEventArgs : EventArgs
        {
            public string mszFile;

            public OutputEventArgs(string szFile)
            {
                mszFile = szFile;
            }
        }

        /// <summary>
        /// Arguments relating to user entry event
        /// </summary>
        public class ReferenceEventArgs : EventArgs
        {
            public string mszReference;
            public string mszPlantNumber;
            public string mszFreeText;

            public ReferenceEventArgs(string szReference, string szPlantNumber, string szFreeText)
            {
                mszReference = szReference;
                mszPlantNumber = szPlantNumber;
                mszFreeText = szFreeText;
            }
        }
    }
}
