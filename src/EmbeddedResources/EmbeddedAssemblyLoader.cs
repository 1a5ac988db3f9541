using System;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;

namespace EmbeddedResources
{
    class EmbeddedAssemblyLoader
    {
        #region Constructors

        /// <summary>
        /// Both handlers are registered before Assembly.Load runs, so OnAssemblyResolve can serve
        /// that load. Calling Initialize is enough to run this constructor.
        /// </summary>
        static EmbeddedAssemblyLoader()
        {
            // Register an event-handler for loading embedded resources
            AppDomain.CurrentDomain.ResourceResolve += 
                new ResolveEventHandler(OnResourceResolve);

            // Register an event-handler for loading unresolved assemblies
            AppDomain.CurrentDomain.AssemblyResolve += 
                new ResolveEventHandler(OnAssemblyResolve);

            // Load embedded Assembly
            Assembly oSelfAssembly = Assembly.GetExecutingAssembly();
            String sResourceName = formatAssemblyName(oSelfAssembly);
            sEmbeddedAssembly = Assembly.Load(sResourceName);
        }

        #endregion

        internal static void Initialize()
        {
        }

        // This method will help the .NET framework locate your 
        // assembly since the assembly is embedded in unrecognized format
        private static Assembly OnAssemblyResolve(Object sender, ResolveEventArgs args)
        {
            Assembly oSelfAssembly = Assembly.GetExecutingAssembly();
            String sResourceName = formatAssemblyName(oSelfAssembly);

            // Find the embedded assembly
            if (args.Name.StartsWith(sResourceName)) {
                using (Stream resourceStream = oSelfAssembly.GetManifestResourceStream(sResourceName)) {

                    // Decode the assembly from the embedded resource.
                    byte[] rawAssembly = ResourceDecoder.DecodeWithFallback(97L, resourceStream);

                    // Load assembly from decoded binary array
                    return Assembly.Load(rawAssembly);
                }
            }

            // Returning null lets other handlers or normal probing handle the request.
            return null;
        }

        
        #region Misc. Methods

        // This method fetches a non-version specific assembly name

        private static String formatAssemblyName(Assembly assembly)
        {
            String sName = assembly.FullName;

            int firstComma = sName.IndexOf(',');

            if (firstComma >= 0) {
                sName = sName.Substring(0, firstComma);
            }

            return sName + '&';
        }

        #endregion


        #region Static Attributes

        // Assembly cache
        private readonly static Assembly sEmbeddedAssembly;

        /// <summary>
        /// Returns the embedded assembly only when it holds a resource with exactly the requested
        /// name. Before that assembly is loaded, this returns null.
        /// </summary>
        private static System.Reflection.Assembly OnResourceResolve(System.Object sender, System.ResolveEventArgs args)
        {
            // Check if the requested Embedded Assembly has already been loaded
            if (sEmbeddedAssembly != null)
            {
                // Only return the embedded assembly if it holds a resource
                // with the requested name.
                foreach (String sRes in sEmbeddedAssembly.GetManifestResourceNames())
                {
                    if (sRes == args.Name)
                    {
                        return sEmbeddedAssembly;
                    }
                }

                return null;

            }
            else
            {
                return sEmbeddedAssembly;
            }
        }

        #endregion


    }
}
