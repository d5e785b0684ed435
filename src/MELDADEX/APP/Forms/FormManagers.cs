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
        /// <summary>
        /// Shows the status that a child window reports.
        /// </summary>
        void ChildStatusChanged(object sender, StatusChangeEventArgs e);
    }

    /// <summary>
    /// A child window of the main window.
    /// </summary>
    public interface IMDIChild
    {
        /// <summary>
        /// Runs when the child becomes the active one: it reports its status again.
        /// </summary>
        void ActivateChild();
    }

    /// <summary>
    /// Which status texts a child reports.
    /// </summary>
    public enum StatusChangeReason
    {
        /// <summary>
        /// No status: the texts are cleared.
        /// </summary>
        None,

        /// <summary>
        /// The main text only.
        /// </summary>
        Primary,

        /// <summary>
        /// The main text and two more.
        /// </summary>
        Secondary
    }

    /// <summary>
    /// The status that a child window reports.
    /// </summary>
    public class StatusChangeEventArgs : System.EventArgs
    {
        /// <summary>
        /// Which texts are reported.
        /// </summary>
        public StatusChangeReason Reason { get; set; }

        /// <summary>
        /// The main text.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The second text.
        /// </summary>
        public string Text2 { get; set; }

        /// <summary>
        /// The third text.
        /// </summary>
        public string Text3 { get; set; }
    }
}
