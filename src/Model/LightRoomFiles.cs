namespace VisualImageFinder.Model
{
    /// <summary>
    /// A picture of the Lightroom catalog: its full path is root_path + folder_path + file_name.
    /// </summary>
    public class LightRoomFiles
    {
        public string root_path { get; set; }
        public string folder_path { get; set; }
        public string file_name { get; set; }
    }
}
