/*
 * Sorts TreeNode items for a tree view. Nodes at level 2 are parsed as dates in the format read
 * from the registry and ordered by date. Other levels are ordered by text, and so is any
 * comparison that throws inside the try.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Globalization;
using CatCommon.CatRegistry;

namespace CatDataCollector.DataFilterForm
{
    public class DataFilterTreeViewComparer : IComparer
    {
        public DataFilterTreeViewComparer() { }

        public int Compare(object x, object y)
        {
            int iRet;
            TreeNode tvLeft = (TreeNode)x;
            TreeNode tvRight = (TreeNode)y;

            try
            {
                // Only the left node's level is checked, so both nodes are assumed to sit at the
                // same depth.
                if (tvLeft.Level == 2)  // Date
                {
                    string sDateFormat = string.Empty;
                    CatRegistry.Instance.GetDateFormat(ref sDateFormat);

                    DateTime dtLeft = DateTime.ParseExact(tvLeft.Text, sDateFormat, CultureInfo.InvariantCulture);
                    DateTime dtRight = DateTime.ParseExact(tvRight.Text, sDateFormat, CultureInfo.InvariantCulture);

                    iRet = DateTime.Compare(dtLeft, dtRight);
                }
                else
                {
                    iRet = string.Compare(tvLeft.Text, tvRight.Text);
                }
            }
            catch
            {
                // If either text does not match the date format, ParseExact throws and the two
                // texts are compared as strings instead.
                iRet = string.Compare(tvLeft.Text, tvRight.Text);
            }

            return iRet; 
        }

    }
}
