/*
 * Error payload with a numeric status, a message, an error key under "err", extra data of any
 * type, and a string array of parameters.
 */
using System;
using Newtonsoft.Json;


namespace SolroNo.Core.DTO
{
    public class ErrorDTO
    {
        [JsonProperty("s")]
        public int Status { get; set; }
        [JsonProperty("m")]
        public string Message { get; set; }
        [JsonProperty("err")]
        public string Key { get; set; }
        /// <summary>
        /// Typed as Object, so Newtonsoft serializes whatever runtime value is assigned.
        /// </summary>
        [JsonProperty("d")]
        public Object Data { get; set; }
        [JsonProperty("p")]
        public string[] Parameter { get; set; }
    }
}
