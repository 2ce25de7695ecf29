/*
 * Request body pairing a LogType with a referenced record id, which Newtonsoft.Json maps to the
 * short keys "t" and "i".
 */
using Newtonsoft.Json;
using System;
using SolroNo.Core.Constants;

namespace SolroNo.Core.Command
{
    public class AddLogCommand
    {
        /// <summary>
        /// Type
        /// </summary>
        [JsonProperty("t")]
        public LogType Type { get; set; }

        /// <summary>
        /// ReferenceId
        /// </summary>
        [JsonProperty("i")]
        public long ReferenceId { get; set; }
    }
}
