using System.Windows.Forms;

namespace MELDADEX.APP.Forms
{
    /// <summary>
    /// Lists the module licences stored in the store database.
    /// </summary>
    public class frmModuleView : Form
    {
        private readonly string connectionString;
        private readonly DataGridView licenses = new DataGridView { Name = "licenses", Dock = DockStyle.Fill, ReadOnly = true };

        /// <summary>
        /// Creates the list over the database of the connection string.
        /// </summary>
        public frmModuleView(string connectionString)
        {
            this.connectionString = connectionString;
            this.Name = "frmModuleView";
            this.Text = "Module Licences";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Controls.Add(licenses);
        }

        /// <summary>
        /// Reads the stored licences into the list.
        /// </summary>
        public void LoadLicenses()
        {
            licenses.DataSource = MELDADEX.APP.DB.Sql.Table(connectionString, "SELECT module, name, license_key, expires FROM module_license ORDER BY module");
        }
    }
}
