using MELDADEX.APP.BO;
using MELDADEX.APP.Forms;
using MELDADEXLicense;

namespace MELDADEX.APP.Core.Shared
{
    /// <summary>
    /// Base of every module: what the manager asks of it from loading to closing.
    /// </summary>
    public abstract class ModuleContextBase : IModuleContext
    {
        /// <summary>
        /// Creates the module.
        /// </summary>
        /// <param name="manager">Manager the module runs under</param>
        /// <param name="context">Business context of the module; null for the manager's</param>
        /// <param name="descriptor">Number, key and title of the module</param>
        protected ModuleContextBase(IModuleManager manager, IBusinessContext context, ModuleDescriptor descriptor)
        {
            this.Manager = manager;
            this.Context = context ?? manager.Context;
            this.Descriptor = descriptor;
        }

        /// <summary>
        /// Manager the module runs under.
        /// </summary>
        public IModuleManager Manager { get; }

        /// <summary>
        /// Business context of the module.
        /// </summary>
        public IBusinessContext Context { get; }

        /// <summary>
        /// Number, key and title of the module.
        /// </summary>
        public ModuleDescriptor Descriptor { get; }

        /// <summary>
        /// Licence of the module.
        /// </summary>
        public abstract ModuleLicense License { get; }

        /// <summary>
        /// The module's own check before it joins the application.
        /// </summary>
        /// <returns>false leaves the module out</returns>
        public virtual bool Validate()
        {
            return true;
        }

        /// <summary>
        /// The main interfaces and extensions that the module offers.
        /// </summary>
        public abstract ModuleAppBase[] GetApplications();

        /// <summary>
        /// Runs once every module has been validated.
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Runs when the application closes.
        /// </summary>
        public virtual void Close()
        {
        }

        /// <summary>
        /// Clears the module's caches.
        /// </summary>
        public virtual void Clear()
        {
        }

        /// <summary>
        /// Gives the module's lookup of a table, if it has one.
        /// </summary>
        /// <returns>The lookup, or null when the module has none for the table</returns>
        public virtual ILookupable LookupTable(string table, int subtype, ILookupFormRule rule, string code)
        {
            return null;
        }

        /// <summary>
        /// Opens one of the module's forms.
        /// </summary>
        /// <param name="form">Form key without the module number</param>
        /// <param name="param">Parameter of the form</param>
        /// <param name="filters">Filters handed to the form</param>
        public abstract void Execute(string form, string param, object filters);
    }
}
