using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace MELDADEX.APP.Admin.Core
{
    /// <summary>
    /// Sections of the application's settings.
    /// </summary>
    public enum rrappConfigurationType
    {
        /// <summary>
        /// The database and the site controller.
        /// </summary>
        ApplicationSettings,

        /// <summary>
        /// The register and its cashier.
        /// </summary>
        Register,

        /// <summary>
        /// Connection options for support.
        /// </summary>
        ProductSupport
    }

    /// <summary>
    /// Reads, edits and writes the application's settings file.
    /// </summary>
    public static class ConfigurationManagement
    {
        /// <summary>
        /// The settings file next to the program.
        /// </summary>
        public static string FileName => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StoreManager.xml");

        /// <summary>
        /// Reads every section of a settings file.
        /// </summary>
        /// <param name="fileName">The file; null for the one next to the program</param>
        /// <param name="type">The section the caller needs; all are read</param>
        public static rrappConfiguration Read(string fileName = null, rrappConfigurationType type = rrappConfigurationType.ApplicationSettings)
        {
            using (var reader = File.OpenRead(fileName ?? FileName))
                return (rrappConfiguration)new XmlSerializer(typeof(rrappConfiguration)).Deserialize(reader);
        }

        /// <summary>
        /// Writes the settings to the file next to the program.
        /// </summary>
        public static void Write(rrappConfiguration configuration)
        {
            using (var writer = File.Create(FileName))
                new XmlSerializer(typeof(rrappConfiguration)).Serialize(writer, configuration);
        }

        /// <summary>
        /// Shows one section of the settings in a dialog and saves it when the user accepts.
        /// </summary>
        /// <returns>true when the settings were saved</returns>
        public static bool Edit(IWin32Window owner, rrappConfigurationType type)
        {
            rrappConfiguration configuration = Read();
            object section = type == rrappConfigurationType.Register ? configuration.Register
                : type == rrappConfigurationType.ProductSupport ? (object)configuration.ConnectionString
                : configuration.Database;

            using (var form = new Form { Name = "frmConfiguration", Text = type.ToString(), Size = new System.Drawing.Size(520, 320), StartPosition = FormStartPosition.CenterParent })
            {
                var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = section, ToolbarVisible = false };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                var save = new Button { Name = "Save", Text = "Save", DialogResult = DialogResult.OK };
                buttons.Controls.AddRange(new Control[] { cancel, save });
                form.Controls.AddRange(new Control[] { grid, buttons });
                form.AcceptButton = save;
                form.CancelButton = cancel;

                if (form.ShowDialog(owner) != DialogResult.OK)
                    return false;
            }

            Write(configuration);
            return true;
        }
    }

    /// <summary>
    /// Gives the application's definition from its settings.
    /// </summary>
    public static class ApplicationBuilder
    {
        /// <summary>
        /// The core module and the modules of the application.
        /// </summary>
        /// <param name="fileName">The settings file; null for the one next to the program</param>
        public static rrappApplication Build(string fileName = null)
        {
            return ConfigurationManagement.Read(fileName).Application;
        }
    }
}
