using MELDADEX.APP.Common;
using MELDADEX.APP.Core.Shared;
using SelneRia.POS.Core.Shared.Service.Logging;
using System;
using System.Windows.Forms;

namespace MELDADEX.APP.Forms
{
    /// <summary>
    /// The application's message boxes for errors and validation.
    /// </summary>
    public static class Dialog
    {
        /// <summary>
        /// Shows an error and writes it to the log.
        /// </summary>
        public static void HandleError(Exception exception)
        {
            HandleError(null, exception);
        }

        /// <summary>
        /// Shows an error over a window and writes it to the log.
        /// </summary>
        public static void HandleError(IWin32Window owner, Exception exception)
        {
            (ServiceProvider.Instance.GetObject(typeof(ILogger)) as ILogger)?.Error(exception);
            MessageBox.Show(owner, exception.Message, ApplicationData.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows an error message.
        /// </summary>
        public static void HandleError(string message)
        {
            MessageBox.Show(message, ApplicationData.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows an error and asks whether to go on.
        /// </summary>
        /// <returns>true to go on, false to cancel</returns>
        public static bool HandleErrorCancel(string message)
        {
            return MessageBox.Show(message, ApplicationData.Name, MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK;
        }

        /// <summary>
        /// Shows what the user must put right.
        /// </summary>
        public static void HandleValidation(string message)
        {
            MessageBox.Show(message, ApplicationData.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// Shows the wait cursor until it is disposed.
    /// </summary>
    public sealed class WaitCursor : IDisposable
    {
        private readonly Cursor previous = Cursor.Current;

        /// <summary>
        /// Shows the wait cursor.
        /// </summary>
        public WaitCursor()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        /// <summary>
        /// Puts the cursor back.
        /// </summary>
        public void Dispose()
        {
            Cursor.Current = previous;
        }
    }
}
