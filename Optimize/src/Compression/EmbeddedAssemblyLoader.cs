using System;
using System.IO;
using System.Reflection;
using System.IO.Compression;

namespace Compression
{
    /// <summary>
    /// Loads an assembly carried as a manifest resource named after this assembly and answers
    /// resource lookups from it.
    /// </summary>
    internal class EmbeddedAssemblyLoader
    {
        private static readonly Assembly resourceAssembly;
        static EmbeddedAssemblyLoader()
        {
            // The resource is read only when its name equals this assembly's simple name;
            // otherwise resourceAssembly stays null.
            Assembly existingAssembly = resourceAssembly;
            if (existingAssembly == null)
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                string assemblyName = executingAssembly.GetName().Name;
                string[] resourceNames = executingAssembly.GetManifestResourceNames();
                for (int i = 0; i < resourceNames.Length; i++)
                {
                    string resourceName = resourceNames[i];
                    if (assemblyName == resourceName)
                    {
                        Stream resourceStream = executingAssembly.GetManifestResourceStream(assemblyName);
                        byte[] assemblyData = PayloadReader.ReadProtectedPayload(resourceStream);
                        resourceAssembly = Assembly.Load(assemblyData);
                        break;
                    }
                }
            }
        }

        internal static void RegisterResourceResolver()
        {
            AppDomain.CurrentDomain.ResourceResolve += OnResourceResolve;
        }

        /// <summary>
        /// Returns the loaded assembly only when it holds a resource with the requested name; when
        /// no assembly was loaded it returns null.
        /// </summary>
        private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
        {
            Assembly loadedAssembly = resourceAssembly;
            if (loadedAssembly != null)
            {
                string[] resourceNames = resourceAssembly.GetManifestResourceNames();
                for (int i = 0; i < resourceNames.Length; i++)
                {
                    string resourceName = resourceNames[i];
                    if (resourceName == args.Name)
                    {
                        return resourceAssembly;
                    }
                }
                return null;
            }
            return resourceAssembly;
        }
    }
}
