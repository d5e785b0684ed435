// Stand-in for the accounts receivable module (number 110).
using MELDADEX.APP.BO;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Forms;
using MELDADEX.RMS.StandIn;

namespace MELDADEX.RMS.AR.Forms
{
    /// <summary>
    /// Creates the stand-in accounts receivable module.
    /// </summary>
    public class ModuleBuilder : IModuleBuilder
    {
        /// <inheritdoc/>
        public ModuleDescriptor Descriptor { get; } = new ModuleDescriptor(110, 110, "Accounts Receivable");

        /// <inheritdoc/>
        public ModuleContextBase GetModule(IModuleManager manager, IBusinessContext context)
        {
            return new ARModule(manager, context, Descriptor);
        }
    }

    /// <summary>
    /// The stand-in accounts receivable module.
    /// </summary>
    public class ARModule : StandInModule
    {
        /// <summary>
        /// Creates the module.
        /// </summary>
        public ARModule(IModuleManager manager, IBusinessContext context, ModuleDescriptor descriptor) : base(manager, context, descriptor)
        {
        }

        /// <inheritdoc/>
        public override ModuleAppBase[] GetApplications()
        {
            return new ModuleAppBase[]
            {
                new StandInApp(2001, "Accounts Receivable", false, Item("110:R101104020", "Account Balances"), Item("110:R101104021", "Aging")),
                new StandInExtension(1001, Item("110:W101113050", "Import Customers"))
            };
        }
    }
}
