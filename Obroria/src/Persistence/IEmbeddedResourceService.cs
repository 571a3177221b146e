using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Obroria.Persistence
{
    /// <summary>
    /// This provides methods for getting embedded files for use (for example localized strings which arrive via an object).
    /// </summary>
    public interface IEmbeddedResourceService
    {
        /// <summary>
        /// Get a resource being loaded from an embedded resource. Don't forget to dispose the stream.
        /// </summary>
        /// <param name="assembly">The specified assembly.</param>
        /// <param name="resourceFileName">The localized strings file name.</param>
        /// <returns>A stream referencing the requested file or null if not found.</returns>
        Stream GetEmbeddedResourceStream(Assembly assembly, string resourceFileName);
        
        /// <summary>
        /// A string for the given embedded resource.
        /// </summary>
        /// <param name="assembly">The specified assembly.</param>
        /// <param name="resourceFileName">The name of the embedded resource.</param>
        /// <returns>The contents of the file.</returns>
        string GetEmbeddedResourceString(Assembly assembly, string resourceFileName);

        /// <summary>
        /// A string for the given embedded resource in the Obroria.Persistence assembly.
        /// </summary>
        /// <param name="resourceFileName">The name of the embedded resource.</param>
        /// <returns>The contents of the resource.</returns>
        string GetObroriaEmbeddedResourceString(string resourceFileName);

        /// <summary>
        /// Get a list of the string file names.
        /// </summary>
        /// <param name="assembly">The specified assembly or null to default to the Obroria.Persistence assembly.</param>
        /// <returns>A complete list of the filenames of the locale strings.</returns>
        List<string> GetLanguageNamesFromResources(Assembly assembly = null);
    }
}
