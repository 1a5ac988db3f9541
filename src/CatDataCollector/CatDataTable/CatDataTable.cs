using System.Data;

namespace CatDataCollector.CatDataTable
{
    /// <summary>
    /// The table the grid shows, with its row and column counts as last filled.
    /// </summary>
    public class CatDataTable
    {
        private static CatDataTable sInstance = null;

        public DataTable mDataTable;
        public int mRows;
        public int mColumns;

        private CatDataTable()
        {
            mDataTable = new DataTable();
            mRows = 0;
            mColumns = 0;
        }

        public static CatDataTable Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new CatDataTable();
                }
                return sInstance;
            }
        }
    }
}
