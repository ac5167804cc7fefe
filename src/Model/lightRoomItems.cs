namespace VisualImageFinder.Model
{
    /// <summary>
    /// A file handed to the similar-match loader.
    /// </summary>
    public class lightRoomItems
    {
        public long file_id { get; set; }
        public string file_path { get; set; }
    }
}
