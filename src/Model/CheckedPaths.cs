namespace VisualImageFinder.Model
{
    /// <summary>
    /// A folder chosen in the folder dialog.
    /// </summary>
    public class CheckedPaths
    {
        public string path { get; set; }
    }
}
