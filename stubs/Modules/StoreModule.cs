// Stand-in for the core store module (number 100): signs in through the program's own sign-in.
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Forms;
using MELDADEX.RMS.StandIn;

namespace MELDADEX.RMS.Store.Forms
{
    /// <summary>
    /// Creates the stand-in core store module.
    /// </summary>
    public class ModuleBuilder : IModuleBuilderCore
    {
        /// <inheritdoc/>
        public ModuleDescriptor Descriptor { get; } = new ModuleDescriptor(100, 100, "Store Operations");

        /// <inheritdoc/>
        public string Title => Descriptor.Title;

        /// <summary>
        /// Signs in the cashier of the settings without a dialog.
        /// </summary>
        public IBusinessContext GetContext()
        {
            return DesktopContext.SignIn(Title, Descriptor.Number, AppSettings.Regiter.Cashier);
        }

        /// <inheritdoc/>
        public ModuleContextBase GetModule(IModuleManager manager, IBusinessContext context)
        {
            return new StoreModule(manager, context, Descriptor);
        }
    }

    /// <summary>
    /// The stand-in core store module.
    /// </summary>
    public class StoreModule : StandInModule
    {
        /// <summary>
        /// Creates the module.
        /// </summary>
        public StoreModule(IModuleManager manager, IBusinessContext context, ModuleDescriptor descriptor) : base(manager, context, descriptor)
        {
        }

        /// <inheritdoc/>
        public override ModuleAppBase[] GetApplications()
        {
            var operations = new StandInApp(1001, "Store Operations", false,
                Item("100:F101100001", "Items", menuGroupType.Label, "Inventory"),
                Item("100:F101100002", "Suppliers"),
                Item("100:F101113001", "Customers", menuGroupType.Separator))
            {
                Tools = new[]
                {
                    new rrMainMenuItem
                    {
                        Key = "100:TOOLS", Title = "Store Tools", SubItems = new[]
                        {
                            new rrMainMenuItem { Key = "100:F101100020", Title = "Price Changes" },
                            new rrMainMenuItem { Key = "100:F101100021", Title = "Labels", NewGroup = true }
                        }
                    }
                }
            };
            var folder = Item("100:SETUP", "Setup");
            folder.Type = rrAppItemType.Reset;
            folder.SubItems = new[] { Item("100:F101100030", "Departments"), Item("100:F101100031", "Categories") };
            folder.SubItems[1].Enabled = false;
            var setup = new StandInApp(1002, "Store Setup", true, folder, Item("100:F101100032", "Tax"));

            return new ModuleAppBase[] { operations, setup, new StandInExtension(1001, Item("100:F101100003", "Purchase Orders")) };
        }
    }
}
