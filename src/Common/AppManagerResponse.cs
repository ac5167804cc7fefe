namespace VisualImageFinder.Common
{
    /// <summary>
    /// The answer to a licence check.
    /// </summary>
    public class AppManagerResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public AppStatus Status { get; set; }
    }
}
