namespace BoldReports.TagHelpers
{
    /// <summary>
    /// Names the control a tag helper renders; ReportsTagHelper reads its property <c>type</c>.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    public class ControlDetails<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlDetails{T}"/> class.
        /// </summary>
        /// <param name="type">The control type.</param>
        public ControlDetails(T type)
        {
            this.type = type;
        }

        /// <summary>
        /// Gets the control type.
        /// </summary>
        public T type { get; private set; }
    }
}
