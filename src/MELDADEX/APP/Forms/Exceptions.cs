using System;

namespace MELDADEX.APP.Forms
{
    /// <summary>
    /// The user cancelled; nothing is to be shown.
    /// </summary>
    public class CancelException : Exception
    {
    }

    /// <summary>
    /// Input or state that the user must put right; its message is shown as it is.
    /// </summary>
    public class ValidationException : Exception
    {
        /// <summary>
        /// Creates the exception with the message to show.
        /// </summary>
        public ValidationException(string message) : base(message)
        {
        }
    }
}
