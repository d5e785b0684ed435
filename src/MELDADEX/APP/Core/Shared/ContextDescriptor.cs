namespace MELDADEX.APP.Core.Shared
{
    /// <summary>
    /// Kinds of business context.
    /// </summary>
    public enum ContextTypeEnum
    {
        /// <summary>
        /// A context over the store's database.
        /// </summary>
        Database
    }

    /// <summary>
    /// Describes a business context.
    /// </summary>
    public class ContextDescriptor
    {
        /// <summary>
        /// Creates the descriptor of a context.
        /// </summary>
        /// <param name="title">Title of the context, also part of its settings file name</param>
        /// <param name="type">Kind of the context</param>
        public ContextDescriptor(string title, ContextTypeEnum type)
        {
            this.Title = title;
            this.Type = type;
        }

        /// <summary>
        /// Title of the context.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// Kind of the context.
        /// </summary>
        public ContextTypeEnum Type { get; }
    }
}
