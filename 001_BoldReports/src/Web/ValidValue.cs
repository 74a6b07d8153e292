namespace BoldReports.Web
{
    using Newtonsoft.Json;

    /// <summary>
    /// A valid value of a report parameter with its label.
    /// </summary>
    [JsonObject]
    public class ValidValue
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [JsonProperty]
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        [JsonProperty]
        public string Label { get; set; }

        /// <summary>
        /// Determines whether the object is a valid value with the same value and label.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>True when the value and label are the same.</returns>
        public override bool Equals(object obj)
        {
            ValidValue validValue = obj as ValidValue;
            return validValue != null && validValue.Value == this.Value && validValue.Label == this.Label;
        }

        /// <summary>
        /// Gets a hash code from the value and label.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return (this.Value ?? string.Empty).GetHashCode() ^ (this.Label ?? string.Empty).GetHashCode();
        }
    }
}
