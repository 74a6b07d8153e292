/*
 * Creates an object from its type without passing arguments. A public parameterless constructor is
 * used through Activator.CreateInstance. Failing that, the first public constructor whose
 * parameters are all optional is invoked with their declared defaults, and a type with neither
 * throws InvalidOperationException.
 */
using System;
using System.Linq;

namespace BoldReports.Shared.Serializer
{
    /// <summary>
    /// ExtendedActivator class is used to create an instance from the type.
    /// </summary>
    public static class ExtendedActivator
    {
        /// <summary>
        /// Creates the instance.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static object CreateInstance(Type type)
        {
            var ctors = type.GetConstructors();
            var ctor = ctors.SingleOrDefault(c => !c.GetParameters().Any());
            if (ctor == null)
            {
                // try to find one with optional parameters only
                ctor = ctors.FirstOrDefault(ci => ci.GetParameters().All(p => p.IsOptional));
                if (ctor == null)
                    throw new InvalidOperationException("No default constructor found");
                // For a constructor (int size = 4), size receives 4.
                return ctor.Invoke(ctor.GetParameters().Select(p => p.DefaultValue).ToArray());
            }
            return Activator.CreateInstance(type);
        }
    }
}
