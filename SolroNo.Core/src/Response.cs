/*
 * Carries the data of a service reply along with its outcome. Response<T> methods return the same
 * instance, so calls can be chained, such as new Response<int>().Fail("x").
 */
using System.Collections.Generic;
using SolroNo.Core.Constants;
using SolroNo.Core.Extensions;
using SolroNo.Core.Resources;

namespace SolroNo.Core
{
    /// <summary>
    /// Count is set apart from Data, so it need not equal Data.Count.
    /// </summary>
    public class Result<T>
    {
        public Result()
        {
            // Data starts as an empty list, so callers can add to it without a null check.
            this.Data = new List<T>();
        }

        public List<T> Data { get; set; }
        public long Count { get; set; }
    }

    /// <summary>
    /// The state every reply carries: success, the failure message and the validation errors.
    /// A reply read from {} is a success with no errors.
    /// </summary>
    public class Response
    {
        public bool IsSuccess { get; set; } = true;
        public string ErrorMessage { get; set; }
        public List<ValidationError> ValidationErrors { get; set; } = new List<ValidationError>();

        /// <summary>
        /// Takes over the state of another reply; with a property, each copied error is put under it.
        /// </summary>
        protected void CopyState(Response response, string property = null)
        {
            // Success and message are overwritten, but errors are appended, so earlier errors on
            // this reply remain.
            IsSuccess = response.IsSuccess;
            ErrorMessage = response.ErrorMessage;
            foreach (var error in response.ValidationErrors)
            {
                ValidationErrors.Add(new ValidationError
                {
                    Property = property == null ? error.Property : property + "." + error.Property,
                    Message = error.Message,
                    FriendlyMessage = error.FriendlyMessage
                });
            }
        }

        protected void SetFailState(string errorMessage)
        {
            // Existing validation errors are left as they are.
            IsSuccess = false;
            ErrorMessage = errorMessage;
        }

        protected void SetValidationError(string property, string message, string friendlyMessage)
        {
            // Any validation error marks the reply failed, while ErrorMessage stays unchanged.
            IsSuccess = false;
            ValidationErrors.Add(new ValidationError { Property = property, Message = message, FriendlyMessage = friendlyMessage });
        }
    }

    public class Response<T> : Response
    {
        public T Data { get; set; }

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
            // The friendly message is set to an empty string, not null.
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
