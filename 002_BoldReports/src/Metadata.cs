using BoldReports.Shared.Serializer;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using BoldReports.Models;

namespace BoldReports
{
    /// <summary>
    /// Converts the property informations as Metadata.
    /// </summary>
    public static class MetadataExtension
    {
        /// <summary>
        /// From the given Property info, binds the Metadata Details 
        /// </summary>
        /// <param name="meta"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public static void FromPropertyInfo(this Metadata meta, PropertyInfo property)
        {
            new Annotation(property, meta);
        }

        /// <summary>
        /// Gets the Metadata of the Property Infomation
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public static Metadata GetMetadata(this PropertyInfo property)
        {
            Metadata meta = new Metadata();
            new Annotation(property, meta);
            return meta;
        }
    }

    /// <summary>
    /// To Load the Metadata from Core Model
    /// </summary>
    public class CoreModelMetadataProvider : IMetadataProvider
    {
        /// <summary>
        /// Reads the metadata from the given Property Info
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public Metadata Read(System.Reflection.PropertyInfo property)
        {
            return property.GetMetadata();
        }

        /// <summary>
        /// Reads the Metadata from Model Type
        /// </summary>
        /// <param name="modelType"></param>
        /// <returns></returns>
        public Dictionary<string, Metadata> ReadFromType(Type modelType)
        {
            var propertys = modelType.GetProperties();
            Dictionary<string, Metadata> reading = new Dictionary<string, Metadata>();
            foreach (PropertyInfo item in propertys) reading.Add(item.Name, item.GetMetadata());
            return reading;
        }

        /// <summary>
        /// Reads the Metada from Property of a Model type
        /// </summary>
        /// <param name="modelType"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public Metadata FromType(Type modelType, string propertyName)
        {
            var property = modelType.GetProperty(propertyName);
            return property != null ? property.GetMetadata() : null;
        }
    }
}
