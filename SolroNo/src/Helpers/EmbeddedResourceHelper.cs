using System;
using System.IO;
using System.Linq;

namespace SolroNo.Helpers
{
    /// <summary>
    /// Reads files embedded in the SolroNo assembly.
    /// </summary>
    public static class EmbeddedResourceHelper
    {
        /// <summary>
        /// Opens the manifest resource whose name is fileName or ends in "." + fileName, so the
        /// folder part of the name does not matter. Null when there is none.
        /// </summary>
        public static Stream FromResources(string fileName)
        {
            var assembly = typeof(EmbeddedResourceHelper).Assembly;
            var resourceName = assembly.GetManifestResourceNames()
                .FirstOrDefault(name => name == fileName || name.EndsWith("." + fileName, StringComparison.Ordinal));

            return resourceName == null ? null : assembly.GetManifestResourceStream(resourceName);
        }
    }
}
