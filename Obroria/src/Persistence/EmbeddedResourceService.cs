using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Obroria.Persistence
{
    /// <summary>
    /// Reads resources compiled into an assembly, by file name suffix or by the Resources folder
    /// prefix.
    /// </summary>
    public class EmbeddedResourceService : IEmbeddedResourceService
    {
        private readonly Assembly _obroriaAssembly;

        public EmbeddedResourceService()
        {
            // Loaded by simple name. Every call that takes no assembly uses this one.
            _obroriaAssembly = Assembly.Load(new AssemblyName("Obroria"));
        }
        /// <summary>
        /// Get the resource stream for an embedded app asset
        /// within a certain assembly
        /// </summary>
        /// <param name="assembly">Assembly to look into for resource</param>
        /// <param name="resourceFileName">Name of the file to look for</param>
        public Stream GetEmbeddedResourceStream(Assembly assembly, string resourceFileName)
        {
            if (assembly == null || string.IsNullOrEmpty(resourceFileName))
                throw new InvalidOperationException("Assembly and resource file name are required.");

            var resourceNames = assembly.GetManifestResourceNames();
            // Manifest names carry the assembly and folder path. For example,
            // "Obroria.Resources.en.json" matches "en.json". The match ignores case.
            var foundEmbeddedResources = resourceNames
                .Where(x => x.EndsWith(resourceFileName, StringComparison.CurrentCultureIgnoreCase)).ToArray();

            if (!foundEmbeddedResources.Any())
            {
                throw new Exception("Resource ending with " + resourceFileName + " not found.");
            }
            // An ambiguous suffix throws and lists all matches rather than picking one.
            if (foundEmbeddedResources.Count() > 1)
            {
                throw new Exception("Multiple resources ending with " + resourceFileName + " found: " + Environment.NewLine
                                                                            + string.Join(Environment.NewLine, foundEmbeddedResources));
            }
            return assembly.GetManifestResourceStream(foundEmbeddedResources.Single());
        }

        /// <summary>
        /// Get the string contents of an embedded resource in a specified assembly.
        /// </summary>
        public string GetEmbeddedResourceString(Assembly assembly, string resourceFileName)
        {
            if (assembly == null || string.IsNullOrEmpty(resourceFileName))
                throw new InvalidOperationException("Assembly and resource file name are required.");

            var embeddedStream = GetEmbeddedResourceStream(assembly, resourceFileName);
            // Disposing the reader also closes the resource stream.
            using (StreamReader streamReader = new StreamReader(embeddedStream))
            {
                return streamReader.ReadToEnd();
            }
        }

        /// <summary>
        /// Get the string contents of one of the Obroria project's embedded resources.
        /// </summary>
        public string GetObroriaEmbeddedResourceString(string resourceFileName)
        {
            return GetEmbeddedResourceString(_obroriaAssembly, resourceFileName);
        }
        /// <summary>
        /// Get a collection of available language names embedded in an assembly.
        ///
        /// We will look up all embedded resources and filter by just .json resources.
        /// We are assuming that all resources for different languages are stored in a folder in csproj called Resources.
        /// </summary>
        public List<string> GetLanguageNamesFromResources(Assembly assembly = null)
        {
            if (assembly == null)
            {
                assembly = _obroriaAssembly;
            }

            // resources will be always in a folder called Resources so we need to format our pattern check for it
            string folderName = assembly.GetName().Name + ".Resources";
            return assembly.GetManifestResourceNames()
                .Where(r => r.StartsWith(folderName) && r.EndsWith(".json"))
                .Select(r =>
                {
                    try
                    {
                        // Index 2 is the segment after "<assembly>.Resources".
                        // "Obroria.Resources.en.json" gives "en". This holds only for an assembly
                        // name with no dot. A file in a subfolder yields the subfolder name
                        // instead.
                        var language = r.Split('.')[2];
                        return language;
                    } 
                    catch
                    {
                        // An out-of-range index gives an empty name, which the next filter drops.
                        return string.Empty;
                    }
                })
                .Where(r => !string.IsNullOrEmpty(r))
                .ToList();
        }
    }
}
