using MELDADEX.APP.Common;
using SelneRia.POS.Core.Shared.Service.Logging;
using System;
using System.IO;

namespace SelneRia.POS.Core.Shared.Services
{
    /// <summary>
    /// Writes the program's errors to a file in the user's data folder.
    /// </summary>
    public class TraceLogger : ILogger
    {
        private readonly string fileName;
        private readonly string source;

        /// <summary>
        /// Creates the logger.
        /// </summary>
        /// <param name="fileName">Name of the file</param>
        /// <param name="source">Name written before each entry</param>
        public TraceLogger(string fileName, string source)
        {
            this.fileName = Path.Combine(ApplicationData.DataPath, fileName);
            this.source = source;
        }

        /// <inheritdoc/>
        public void Error(Exception exception)
        {
            File.AppendAllText(fileName, $"{DateTimeOffset.Now:o} {source}: {exception}{Environment.NewLine}");
        }
    }
}
