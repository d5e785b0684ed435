using MELDADEX.APP.BO;
using MELDADEX.APP.Forms;

namespace MELDADEX.APP.Core.Shared
{
    /// <summary>
    /// The manager that holds the application's modules, as a module sees it.
    /// </summary>
    public interface IModuleManager
    {
        /// <summary>
        /// Business context shared by the modules.
        /// </summary>
        IBusinessContext Context { get; }

        /// <summary>
        /// Main window that hosts the modules' windows.
        /// </summary>
        IMDIController Controller { get; }

        /// <summary>
        /// Runs a command "module:form" in the module that owns it.
        /// </summary>
        /// <param name="key">Command key</param>
        /// <param name="param">Parameter of the command</param>
        /// <param name="filters">Filters handed to the form</param>
        void Execute(string key, string param, object filters = null);
    }

    /// <summary>
    /// A module placed in the application.
    /// </summary>
    public interface IModuleContext
    {
        /// <summary>
        /// Number, key and title of the module.
        /// </summary>
        ModuleDescriptor Descriptor { get; }

        /// <summary>
        /// Opens one of the module's forms.
        /// </summary>
        /// <param name="form">Form key without the module number</param>
        /// <param name="param">Parameter of the form</param>
        /// <param name="filters">Filters handed to the form</param>
        void Execute(string form, string param, object filters);
    }

    /// <summary>
    /// Creates a module for the application.
    /// </summary>
    public interface IModuleBuilder
    {
        /// <summary>
        /// Describes the module that the builder creates.
        /// </summary>
        ModuleDescriptor Descriptor { get; }

        /// <summary>
        /// Creates the module.
        /// </summary>
        /// <param name="manager">Manager the module runs under</param>
        /// <param name="context">Business context of the module; null for the manager's</param>
        /// <returns>The module, or null when it cannot be created</returns>
        ModuleContextBase GetModule(IModuleManager manager, IBusinessContext context);
    }

    /// <summary>
    /// Creates the core module, which also gives the business context of the application.
    /// </summary>
    public interface IModuleBuilderCore : IModuleBuilder
    {
        /// <summary>
        /// Title of the application that the core module makes.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Signs in and gives the business context.
        /// </summary>
        /// <returns>The context, or null when sign-in did not succeed</returns>
        IBusinessContext GetContext();
    }

    /// <summary>
    /// Number, key and title of a module.
    /// </summary>
    public class ModuleDescriptor
    {
        /// <summary>
        /// Creates the descriptor of a module.
        /// </summary>
        public ModuleDescriptor(int key, int number, string title)
        {
            this.Key = key;
            this.Number = number;
            this.Title = title;
        }

        /// <summary>
        /// Key the manager files the module under.
        /// </summary>
        public int Key { get; }

        /// <summary>
        /// Number of the module in the application's settings.
        /// </summary>
        public int Number { get; }

        /// <summary>
        /// Title of the module.
        /// </summary>
        public string Title { get; }
    }
}
