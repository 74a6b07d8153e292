/*
 * Reads, once per type, the properties the serializer writes: public readable properties that carry
 * a [JsonProperty] and no [JsonIgnore], each with its JSON name, its [JsonConverter] and its
 * [DefaultValue] turned into the property's type ("false" for a bool, 1 for a double, null for a
 * value type meaning the type's default), and a ShouldSerialize{Name}() method when the type has one.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace BoldReports.Shared.Serializer.Introspection
{
    /// <summary>
    /// Represents a property written by the serializer.
    /// </summary>
    public class JsonMember
    {
        private static readonly ConcurrentDictionary<Type, IList<JsonMember>> members = new ConcurrentDictionary<Type, IList<JsonMember>>();
        private readonly bool hasDefault;
        private readonly object defaultValue;
        private readonly MethodInfo shouldSerialize;

        private JsonMember(Type type, PropertyInfo property, string name)
        {
            this.Property = property;
            this.Name = name;
            JsonConverterAttribute converter = property.GetCustomAttribute<JsonConverterAttribute>(true);
            if (converter != null)
                this.Converter = (Converter)ExtendedActivator.CreateInstance(converter.ConverterType);
            DefaultValueAttribute defaultAttribute = property.GetCustomAttribute<DefaultValueAttribute>(true);
            if (defaultAttribute != null)
            {
                this.hasDefault = true;
                this.defaultValue = ToPropertyType(defaultAttribute.Value, property.PropertyType);
            }
            MethodInfo method = type.GetMethod("ShouldSerialize" + property.Name, Type.EmptyTypes);
            if (method != null && method.ReturnType == typeof(bool))
                this.shouldSerialize = method;
        }

        /// <summary>
        /// Gets the property.
        /// </summary>
        public PropertyInfo Property { get; private set; }

        /// <summary>
        /// Gets the JSON name of the property.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the converter that writes the value, or null.
        /// </summary>
        public Converter Converter { get; private set; }

        /// <summary>
        /// Gets the members written for the type, in declaration order.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static IList<JsonMember> Of(Type type)
        {
            return members.GetOrAdd(type, Read);
        }

        /// <summary>
        /// Gets the value of the member when it is to be written: not null, not equal to its default value
        /// (an empty collection equals a null default), and not refused by ShouldSerialize{Name}().
        /// </summary>
        /// <param name="owner">The object holding the member.</param>
        /// <param name="value">The value.</param>
        /// <returns>true when the value is to be written.</returns>
        public bool TryGetValue(object owner, out object value)
        {
            value = null;
            if (shouldSerialize != null && !(bool)shouldSerialize.Invoke(owner, null))
                return false;
            value = Property.GetValue(owner);
            if (value == null || !hasDefault)
                return value != null;
            ICollection collection = value as ICollection;
            return !(Equals(value, defaultValue) || (defaultValue == null && collection != null && collection.Count == 0));
        }

        private static IList<JsonMember> Read(Type type)
        {
            List<JsonMember> list = new List<JsonMember>();
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                JsonPropertyAttribute json = property.GetCustomAttribute<JsonPropertyAttribute>(true);
                if (json != null && property.CanRead && property.GetIndexParameters().Length == 0 && !property.IsDefined(typeof(JsonIgnoreAttribute), true))
                    list.Add(new JsonMember(type, property, json.PropertyName));
            }
            return list;
        }

        private static object ToPropertyType(object value, Type propertyType)
        {
            Type type = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
            if (value == null)
                return propertyType.IsValueType && type == propertyType ? Activator.CreateInstance(type) : null;
            if (type == typeof(object) || type.IsInstanceOfType(value))
                return value;
            if (value is string)
                return TypeDescriptor.GetConverter(type).ConvertFromInvariantString((string)value);
            if (type.IsEnum)
                return Enum.ToObject(type, value);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
