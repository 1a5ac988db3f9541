#region using 

using System;

#endregion

namespace CatDataCollector.OptionsForm
{
    /// <summary>
    /// This pairs a display text with a tag string for drop-down lists. The list shows Text, and
    /// Tag carries the value that goes with it.
    /// </summary>
    public class ComboBoxItem
    {
        private string m_szText;
        private string m_szTag;

        #region constructors

        /// <summary>
        /// Class Constructor
        /// </summary>
		public ComboBoxItem()
		{
            // Both fields start empty rather than null, so a new item displays as a blank entry.
            m_szText = string.Empty;
            m_szTag = string.Empty;
		}

        /// <summary>
        /// Class Constructor
        /// </summary>
        public ComboBoxItem(string szText, string szTag)
        {
            m_szText = szText;
            m_szTag = szTag;
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Get and Set the properties
        /// </summary>
        public string Text
        {
            set
            {
                m_szText = value;
            }
            get
            {
                return m_szText;
            }
        }

        /// <summary>
        /// Get and Set the properties
        /// </summary>
        public string Tag
        {
            set
            {
                m_szTag = value;
            }
            get
            {
                return m_szTag;
            }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// ToString method
        /// Provide the text display for the combo box
        /// </summary>
        public override String ToString()
        {
            // A ComboBox without a DisplayMember shows this string for each item.
            return m_szText;
        }

        #endregion
    }
}
