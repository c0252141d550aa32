using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Helper.Utilities
{
    public static class AppUtility
    {
        /// <summary>
        /// Every subclass of type in the loaded assemblies, ordered by full name so the order does
        /// not depend on the load order (protobuf subtype numbers follow it).
        /// </summary>
        public static Type[] GetAllSubClassOf(Type type)
        {
            var types = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] assemblyTypes;
                try
                {
                    assemblyTypes = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    assemblyTypes = e.Types.Where(t => t != null).ToArray();
                }
                types.AddRange(assemblyTypes.Where(t => t.IsSubclassOf(type)));
            }

            return types.OrderBy(t => t.FullName, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// An instance of each concrete subclass of T declared in the named assembly.
        /// </summary>
        public static T[] GetSubClassInstancesOf<T>(string assemblyName)
        {
            return Assembly.Load(assemblyName).GetTypes()
                .Where(t => t.IsSubclassOf(typeof(T)) && !t.IsAbstract)
                .Select(t => (T)Activator.CreateInstance(t)).ToArray();
        }
    }
}
