/*
 * Holds one named element's visibility and three indexes: an initial index, plus overall and
 * display indexes that can move away from it. Reset returns the element to its starting state, and
 * Default reports whether it is still in that state. The constructors and Reset log any exception
 * through the shared ExceptionLog instead of throwing it.
 */
#region using statements

using System;

#endregion

namespace CatDataCollector.DataCollectionData
{
	public class DataCollectionElement
	{
		private string m_szName;
        private bool m_bVisible;
        private int m_nInitialIndex;
        private int m_nOverallIndex;
        private int m_nDisplayIndex;

		/// <summary>
		/// A new element has an empty name, is hidden and has all indexes at zero, so Default stays
		/// false until Reset or Visible makes it visible.
		/// </summary>
		public DataCollectionElement()
		{
            try
            {
                m_szName = string.Empty;
                m_bVisible = false;
                m_nInitialIndex = 0;
                m_nOverallIndex = 0;
                m_nDisplayIndex = 0;
            }
            catch (Exception xe)
            {
                CatCommon.ExceptionLog.ExceptionLog.Instance.Write("Element::Element.", xe);
            }
		}

		public DataCollectionElement(string szName, bool bVisible, int nInitialIndex, int nOverallIndex, int nDisplayIndex)
		{
            try
            {
                m_szName = szName;
                m_bVisible = bVisible;
               m_nInitialIndex = nInitialIndex;
               m_nOverallIndex = nOverallIndex;
                m_nDisplayIndex = nDisplayIndex;
            }
            catch (Exception xe)
            {
                CatCommon.ExceptionLog.ExceptionLog.Instance.Write("Element::Element.", xe);
            }
		}

        /// <summary>
        /// Restores the starting state: visible, with both moving indexes copied from InitialIndex;
        /// for example initial 3, overall 7, display 5 becomes 3, 3, 3, after which Default is
        /// true.
        /// </summary>
        public void Reset()
        {
            try
            {
                m_bVisible = true;
                m_nOverallIndex = m_nInitialIndex;
                m_nDisplayIndex = m_nInitialIndex;
            }
            catch (Exception xe)
            {
				CatCommon.ExceptionLog.ExceptionLog.Instance.Write("Element::Element.", xe);
            }
        }

        /// <summary>
        /// True only when all three conditions hold at once: visible, and overall and display
        /// indexes both equal to the initial one; a hidden element is never default even with
        /// matching indexes.
        /// </summary>
        public bool Default
        {
            get
            {
                if (m_bVisible)
                {
                    if (m_nOverallIndex == m_nInitialIndex)
                    {
                        if (m_nDisplayIndex == m_nInitialIndex)
                            return true;
                    }
                }
                return false;
            }
        }

		/// <summary>
		/// Writes each field to the console on its own line, in the order name, visibility, then
		/// the three indexes.
		/// </summary>
		public void Debug()
		{
			Console.WriteLine("Element::Name=<{0}>", m_szName);
			Console.WriteLine("Element::Visible=<{0}>", m_bVisible.ToString());
			Console.WriteLine("Element::InitialIndex=<{0}>", m_nInitialIndex.ToString());
			Console.WriteLine("Element::OverallIndex=<{0}>", m_nOverallIndex.ToString());
			Console.WriteLine("Element::DisplayIndex=<{0}>", m_nDisplayIndex.ToString());
		}

        public string Name
        {
            set
            {
                m_szName = value;
            }
            get
            {
                return m_szName;
            }
        }

        public bool Visible
        {
            set
            {
                m_bVisible = value;
            }
            get
            {
                return m_bVisible;
            }
        }

        public int InitialIndex
        {
            set
            {
                m_nInitialIndex = value;
            }
            get
            {
                return m_nInitialIndex;
            }
        }

        public int OverallIndex
        {
            set
            {
                m_nOverallIndex = value;
            }
            get
            {
                return m_nOverallIndex;
            }
        }

        public int DisplayIndex
        {
            set
            {
                m_nDisplayIndex = value;
            }
            get
            {
                return m_nDisplayIndex;
            }
        }
    }
}
