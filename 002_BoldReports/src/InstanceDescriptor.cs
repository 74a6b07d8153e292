/*
 * Pairs either a constructor or a method with an argument array. Each constructor fills only one
 * of the two reflection fields and leaves the other null.
 */
using global::System.Reflection;
using global::System;

#region NameSpace
namespace BoldReports
{
    internal class InstanceDescriptor
    {
        private ConstructorInfo constructorInfo;
        private MethodInfo methodInfo;
        private object[] v;

        public InstanceDescriptor(ConstructorInfo constructorInfo, object[] v)
        {
            this.constructorInfo = constructorInfo;
            this.v = v;
        }
        public InstanceDescriptor(MethodInfo methodInfo, object[] v)
        {
            this.methodInfo = methodInfo;
            this.v = v;
        }
    }
}
#endregion
