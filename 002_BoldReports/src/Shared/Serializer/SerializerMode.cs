namespace BoldReports.Shared.Serializer
{
    /// <summary>
    /// Specifies how the data of a DataManager is serialized.
    /// </summary>
    public enum SerializerMode
    {
        /// <summary>
        /// The data is written as a JavaScript object literal.
        /// </summary>
        JavaScript
    }
}
