using MELDADEX.APP.Admin.Core;
using MELDADEX.APP.BO;
using MELDADEX.APP.Core.Shared;
using System.Linq;
using System.Windows.Forms;

namespace MELDADEX.APP.Forms
{
    /// <summary>
    /// Chooses which of the application's modules are enabled; the choice is stored in the database.
    /// </summary>
    public class frmModuleEdit : Form
    {
        private readonly CheckedListBox modules = new CheckedListBox { Name = "modules", Dock = DockStyle.Fill, CheckOnClick = true };

        private frmModuleEdit(rrappApplication application)
        {
            this.Name = "frmModuleEdit";
            this.Text = "Modules";
            this.StartPosition = FormStartPosition.CenterParent;
            foreach (rrappModule module in application)
                modules.Items.Add($"{module.Number} {module.Title}", module.Enabled);

            var save = new Button { Name = "Save", Text = "Save", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            this.Controls.AddRange(new Control[] { modules, save });
            this.AcceptButton = save;
        }

        /// <summary>
        /// Shows the application's modules with their stored enabled state, and stores the choice.
        /// </summary>
        /// <returns>true when the stored choice changed</returns>
        public static bool Open(IModuleManager manager, rrappApplication application)
        {
            int[] stored = boSysApplication.GetModules(manager.Context);
            application.Enable(stored);

            using (var form = new frmModuleEdit(application))
            {
                if (form.ShowDialog() != DialogResult.OK)
                    return false;

                for (int ix = 0; ix < application.Modules.Count; ix++)
                    application.Modules[ix].Enabled = form.modules.GetItemChecked(ix);
            }

            boSysApplication.SetModules(manager.Context, application.Modules);
            return stored == null || !stored.SequenceEqual(application.Modules.Where(module => module.Enabled).Select(module => module.Number));
        }
    }
}
