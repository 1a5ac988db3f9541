/*
 * Runs a CatDataForm on an STA thread until that form closes.
 */
using System;
using System.Windows.Forms;

namespace CatDataCollector
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new CatDataForm());
        }
    }
}
