/*
 * Paging request with a page number under "pg" and a page size under "ps"; either one stays 0 when
 * its key is absent from the JSON.
 */
using Newtonsoft.Json;

namespace SolroNo.Core.Command
{
    public class PagerCommand
    {
        /// <summary>
        /// Page
        /// </summary>
        [JsonProperty("pg")]
        public int Page { get; set; }

        /// <summary>
        /// PageSize
        /// </summary>
        [JsonProperty("ps")]
        public int PageSize { get; set; }
    }
}
