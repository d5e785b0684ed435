using System;
using System.Windows.Forms;

namespace MELDADEX.APP.Manager
{
    /// <summary>
    /// Starts the store manager.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Shows the wait cursor while the main window starts, and runs it.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Cursor.Current = Cursors.WaitCursor;
            Application.Run(new frmMaster());
        }

        /// <summary>
        /// Ends the start-up: the wait cursor goes.
        /// </summary>
        public static void CompleteStartup()
        {
            Cursor.Current = Cursors.Default;
        }
    }
}
