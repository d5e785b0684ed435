// Stand-in for the store's modules: the real modules are other programs with hundreds of screens.
// A stand-in module offers a few menus, and opens a plain window naming each command it is given.
// Its licence is read through the licensing library, so without a licence it is unregistered.
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Forms;
using MELDADEXLicense;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MELDADEX.RMS.StandIn
{
    /// <summary>
    /// A stand-in module: its commands open plain windows in the main window.
    /// </summary>
    public abstract class StandInModule : ModuleContextBase
    {
        private readonly List<Form> windows = new List<Form>();

        /// <summary>
        /// Creates the module.
        /// </summary>
        protected StandInModule(IModuleManager manager, IBusinessContext context, ModuleDescriptor descriptor) : base(manager, context, descriptor)
        {
        }

        /// <summary>
        /// Valid only with a licence activated on this computer.
        /// </summary>
        public override ModuleLicense License => new ModuleLicense(RMHCLicense.Instance.GetLocalLicense() != null);

        /// <summary>
        /// Opens a window that names the module, the form and its parameter.
        /// </summary>
        public override void Execute(string form, string param, object filters)
        {
            var window = new ModuleWindow(Manager.Controller, $"{Descriptor.Title}: {form} ({param})");
            window.MdiParent = Manager.Controller as Form;
            window.FormClosed += (sender, e) => windows.Remove(window);
            windows.Add(window);
            window.Show();
        }

        /// <summary>
        /// Closes the module's windows.
        /// </summary>
        public override void Close()
        {
            foreach (Form window in windows.ToArray())
                window.Close();
        }

        /// <summary>
        /// A menu item.
        /// </summary>
        protected static rrAppMenuItem Item(string key, string title, menuGroupType group = menuGroupType.None, string groupTitle = null)
        {
            return new rrAppMenuItem { Key = key, Title = title, MenuGroup = new rrAppMenuGroup { GroupType = group, Title = groupTitle } };
        }
    }

    /// <summary>
    /// A main interface of a stand-in module.
    /// </summary>
    public class StandInApp : ModuleAppMainBase
    {
        private readonly rrAppMenuItem[] items;
        private readonly bool tree;

        /// <summary>
        /// Creates the main interface with its items, shown as a list or a tree.
        /// </summary>
        public StandInApp(int number, string title, bool tree, params rrAppMenuItem[] items) : base(number, title)
        {
            this.items = items;
            this.tree = tree;
        }

        /// <inheritdoc/>
        public override rrAppMenuItem[] MenuItems => items;

        /// <inheritdoc/>
        public override bool HasTreeLevel => tree;

        /// <summary>
        /// Tools it adds to the main menu.
        /// </summary>
        public rrMainMenuItem[] Tools { get; set; }

        /// <inheritdoc/>
        public override rrMainMenuItem[] MainMenuItems => Tools;
    }

    /// <summary>
    /// An extension of a stand-in module.
    /// </summary>
    public class StandInExtension : ModuleAppExtBase
    {
        private readonly rrAppMenuItem[] items;

        /// <summary>
        /// Creates the extension of a main interface with its items.
        /// </summary>
        public StandInExtension(int number, params rrAppMenuItem[] items) : base(number)
        {
            this.items = items;
        }

        /// <inheritdoc/>
        public override rrAppMenuItem[] MenuItems => items;
    }

    /// <summary>
    /// The window of a command: it names the command, and reports it as its status.
    /// </summary>
    public class ModuleWindow : Form, IMDIChild
    {
        private readonly IMDIController controller;

        /// <summary>
        /// Creates the window of a command.
        /// </summary>
        public ModuleWindow(IMDIController controller, string title)
        {
            this.controller = controller;
            this.Text = title;
            this.Size = new Size(480, 240);
            this.Controls.Add(new Label { Text = title, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }

        /// <summary>
        /// Reports the command as the status.
        /// </summary>
        public void ActivateChild()
        {
            controller?.ChildStatusChanged(this, new StatusChangeEventArgs { Reason = StatusChangeReason.Primary, Text = Text });
        }

        /// <inheritdoc/>
        protected override void OnActivated(System.EventArgs e)
        {
            base.OnActivated(e);
            ActivateChild();
        }
    }
}
