namespace SolroNo.Models
{
    /// <summary>
    /// What a service call gives back: the data, or why there is none. Whole responses are
    /// cached as JSON, so it round-trips.
    /// </summary>
    public class DataResponse<T>
    {
        private T data;
        private bool hasData;

        public DataResponse()
        {
        }

        public DataResponse(T data)
        {
            Data = data;
        }

        public T Data
        {
            get => data;
            set
            {
                data = value;
                hasData = value != null;
            }
        }

        public string ErrorMessage { get; set; }
        public string ErrorKey { get; set; }
        public bool IsUnauthorized { get; set; }

        /// <summary>
        /// A reply that carried an error, or no data at all (such as a failed status), is no
        /// success.
        /// </summary>
        public bool IsSuccess => hasData && !IsUnauthorized && ErrorMessage == null && ErrorKey == null;
    }
}
