using System;

namespace SelneRia.POS.Core.Shared.Service.Logging
{
    /// <summary>
    /// Where the program writes down its errors.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Writes down an error.
        /// </summary>
        void Error(Exception exception);
    }
}
