namespace BoldReports.TagHelpers
{
    /// <summary>
    /// Holds the markup of a content template given as a child tag.
    /// </summary>
    /// <typeparam name="T">The model type of the template.</typeparam>
    public class MvcTemplate<T>
    {
        /// <summary>
        /// Gets or sets the template markup.
        /// </summary>
        public string TagHelperTemplate { get; set; }
    }
}
