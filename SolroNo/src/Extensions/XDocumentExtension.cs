using System;
using System.Linq;
using System.Xml.Linq;

namespace SolroNo.Extensions
{
    /// <summary>
    /// An extension to make it easier to find an element by id, similar to how it is done in an HTML doc
    /// </summary>
    public static class XDocumentExtension
    {
        public static XElement FindElementById(this XDocument document, string id)
        {
            string nameSpace = document.Root.Name.NamespaceName;

            // Matches an unqualified id attribute on descendants of Root, not Root itself. The
            // first match wins, and null means none.
            return document.Root.Descendants().FirstOrDefault(e => e.Attributes("id").Any() && e.Attribute("id").Value == id);
        }
    }
}
