namespace BrideNix
{
    /// <summary>
    /// Filled from an error response body in AbstractService.OnFinished.
    /// </summary>
    public class ServerError
    {
        /// <summary>
        /// Properties, not fields, so JsonUtility does not fill them from JSON.
        /// </summary>
        public int errorCode { get; set; }

        public string errorMessage { get; set; }

        public override string ToString()
        {
            return string.Format("[ServerError: errorCode={0}, errorMessage={1}]", errorCode, errorMessage);
        }
    }
}
