using MELDADEX.APP.Common;
using System;
using System.Windows.Forms;

namespace MELDADEX.APP.Forms
{
    /// <summary>
    /// Base of the application's main window: an MDI container with a settings file of its own.
    /// </summary>
    public class frmBaseMDI : Form, IMDIController
    {
        /// <summary>
        /// Creates the window as an MDI container.
        /// </summary>
        public frmBaseMDI()
        {
            this.IsMdiContainer = true;
        }

        /// <summary>
        /// The window's settings file.
        /// </summary>
        protected SettingsFile Settings { get; private set; }

        /// <summary>
        /// Loads the window's settings file.
        /// </summary>
        /// <param name="path">Folder of the file</param>
        /// <param name="name">Name of the file without its extension</param>
        protected void LoadSettings(string path, string name)
        {
            Settings = FormIniFile.LoadSettings(path, name);
        }

        /// <summary>
        /// The key the window keeps a group of its settings under.
        /// </summary>
        protected string MakeFormKey(int id)
        {
            return this.Name + "." + id;
        }

        /// <summary>
        /// Runs once the window has loaded, to restore its layout.
        /// </summary>
        protected virtual void FormLoaded()
        {
        }

        /// <inheritdoc/>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            FormLoaded();
        }

        /// <summary>
        /// Shows the status that a child window reports.
        /// </summary>
        public virtual void ChildStatusChanged(object sender, StatusChangeEventArgs e)
        {
        }
    }
}
