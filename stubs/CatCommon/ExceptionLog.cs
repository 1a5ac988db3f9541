// Stand-in for CatCommon's ExceptionLog (the maker's shared library, not to be had).
using System;
using System.IO;

namespace CatCommon.ExceptionLog
{
    /// <summary>
    /// Appends a dated entry to Exception.log beside the executable, and to standard error.
    /// </summary>
    public class ExceptionLog
    {
        private static readonly ExceptionLog sInstance = new ExceptionLog();
        private readonly object mLock = new object();

        public static ExceptionLog Instance
        {
            get { return sInstance; }
        }

        public void Write(string szMessage, Exception ex)
        {
            string szEntry = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}{3}", DateTime.Now, szMessage, ex, Environment.NewLine);
            lock (mLock)
            {
                Console.Error.Write(szEntry);
                try
                {
                    File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Exception.log"), szEntry);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
