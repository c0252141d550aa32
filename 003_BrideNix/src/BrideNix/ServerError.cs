namespace BrideNix
{
    /// <summary>
    /// Filled from an error response body in AbstractService.OnFinished.
    /// </summary>
    public class ServerError
    {
        /// <summary>
        /// Fields, not properties, so JsonUtility fills them from JSON.
        /// </summary>
        public int errorCode;

        public string errorMessage;

        public override string ToString()
        {
            return string.Format("[ServerError: errorCode={0}, errorMessage={1}]", errorCode, errorMessage);
        }
    }
}
