using System.Collections.Generic;
using SolroNo.Core.Constants;
using SolroNo.Core.Extensions;
using SolroNo.Core.Resources;

namespace SolroNo.Core
{
    public class Result<T>
    {
        /// <summary>
        /// Starts with an empty list, so callers can add to or enumerate Data without a null check.
        /// </summary>
        public Result()
        {
            this.Data = new List<T>();
        }

        public List<T> Data { get; set; }
        public long Count { get; set; }
    }

    public class Response<T> : Response
    {
        public T Data { get; set; }

        /// <summary>
        /// These methods return this so calls can be chained, e.g. return new
        /// Response&lt;int&gt;().Fail(msg).
        /// </summary>
        public Response<T> Copy(Response response, string property = null)
        {
            CopyState(response, property);
            return this;
        }

        public Response<T> Fail(string errorMessage)
        {
            SetFailState(errorMessage);
            return this;
        }

        public Response<T> AddValidationError(string property, string message)
        {
            // The friendly message is always left empty here.
            SetValidationError(property, message, "");
            return this;
        }
    }

    public class ValidationError
    {
        public string Property { get; set; }
        public string Message { get; set; }
        public string FriendlyMessage { get; set; }
    }
}
