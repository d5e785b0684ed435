using LicenseSpring;
using MELDADEX.APP.Common;
using System.Windows.Forms;

namespace MELDADEX.APP.Forms
{
    /// <summary>
    /// Shows the licence state of this computer and activates a licence key.
    /// </summary>
    public class frmLicense : Form
    {
        private readonly Label state = new Label { Name = "state", Dock = DockStyle.Top, Height = 60 };
        private readonly TextBox key = new TextBox { Name = "key", Dock = DockStyle.Top };

        /// <summary>
        /// Creates the licence window.
        /// </summary>
        public frmLicense()
        {
            this.Name = "frmLicense";
            this.Text = "Licence";
            this.StartPosition = FormStartPosition.CenterParent;
            var activate = new Button { Name = "Activate", Text = "Activate", Dock = DockStyle.Top };
            activate.Click += (sender, e) => Activate(key.Text);
            this.Controls.AddRange(new Control[] { activate, key, state });
        }

        /// <summary>
        /// Shows whether this computer holds a licence.
        /// </summary>
        public void Init()
        {
            state.Text = RMHCLicense.Instance.GetLocalLicense() == null ? "Unregistered" : "Registered";
        }

        private void Activate(string licenseKey)
        {
            try
            {
                RMHCLicense.Instance.ActivateByKey(licenseKey);
                Init();
            }
            catch (LicenseSpringException ex)
            {
                state.Text = ex.Message;
            }
        }
    }
}
