using MELDADEX.APP.Core.Shared;

namespace MELDADEX.APP.Forms
{
    /// <summary>
    /// Opens the lists of lookup tables for the modules of a manager.
    /// </summary>
    public class LookupFormManager
    {
        private readonly IModuleManager manager;

        /// <summary>
        /// Creates the lookup lists of the manager's modules.
        /// </summary>
        public LookupFormManager(IModuleManager manager)
        {
            this.manager = manager;
        }
    }

    /// <summary>
    /// Opens the cards of records for the modules of a manager.
    /// </summary>
    public class CardFormManager
    {
        private readonly IModuleManager manager;

        /// <summary>
        /// Creates the cards of the manager's modules.
        /// </summary>
        public CardFormManager(IModuleManager manager)
        {
            this.manager = manager;
        }
    }

    /// <summary>
    /// Settings of the forms that the modules of a manager open.
    /// </summary>
    public class FormSettings
    {
        private readonly IModuleManager manager;

        /// <summary>
        /// Creates the form settings of the manager's modules.
        /// </summary>
        public FormSettings(IModuleManager manager)
        {
            this.manager = manager;
        }
    }

    /// <summary>
    /// Data of a lookup table that a module serves.
    /// </summary>
    public interface ILookupable
    {
    }

    /// <summary>
    /// Rules of a lookup form.
    /// </summary>
    public interface ILookupFormRule
    {
    }

    /// <summary>
    /// The main window that hosts the modules' windows.
    /// </summary>
    public interface IMDIController
    {
    }
}
