using System.Collections.Generic;

namespace SolroNo.Models
{
    /// <summary>
    /// One titled block of a case's text, read from the JSON held in CaseStudiesDTO.Description
    /// and Description2.
    /// </summary>
    public class CaseContent
    {
        public string Title { get; set; }
        public List<string> Details { get; set; }
    }
}
