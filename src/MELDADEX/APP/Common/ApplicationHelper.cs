using System.Windows.Forms;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// The application's help.
    /// </summary>
    public static class ApplicationHelper
    {
        /// <summary>
        /// Shows the program's name and version, and the server and database it works on.
        /// </summary>
        public static void HelpAbout(string server, string database, string title)
        {
            MessageBox.Show($"{ApplicationData.Name} {ApplicationData.Version}\nServer: {server}\nDatabase: {database}", title,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
