using System;

namespace BoldReports.Shared.Serializer
{
    /// <summary>
    /// Marks a property to be written by <see cref="SerializeObject"/> under the given name; properties without it are not written.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class JsonPropertyAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JsonPropertyAttribute"/> class.
        /// </summary>
        /// <param name="propertyName">The name the property is written under.</param>
        public JsonPropertyAttribute(string propertyName)
        {
            this.PropertyName = propertyName;
        }

        /// <summary>
        /// Gets the name the property is written under.
        /// </summary>
        public string PropertyName { get; private set; }
    }

    /// <summary>
    /// Names the <see cref="Converter"/> that writes the value of a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class JsonConverterAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JsonConverterAttribute"/> class.
        /// </summary>
        /// <param name="converterType">A type derived from <see cref="Converter"/>.</param>
        public JsonConverterAttribute(Type converterType)
        {
            this.ConverterType = converterType;
        }

        /// <summary>
        /// Gets the converter type.
        /// </summary>
        public Type ConverterType { get; private set; }
    }

    /// <summary>
    /// Keeps a property out of the serialized output.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class JsonIgnoreAttribute : Attribute
    {
    }
}
