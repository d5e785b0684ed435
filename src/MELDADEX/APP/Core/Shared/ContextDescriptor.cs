namespace MELDADEX.APP.Core.Shared
{
    /// <summary>
    /// Describes a business context.
    /// </summary>
    public class ContextDescriptor
    {
        /// <summary>
        /// Creates the descriptor of a context.
        /// </summary>
        /// <param name="title">Title of the context, also part of its settings file name</param>
        public ContextDescriptor(string title)
        {
            this.Title = title;
        }

        /// <summary>
        /// Title of the context.
        /// </summary>
        public string Title { get; }
    }
}
