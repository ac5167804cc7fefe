namespace VisualImageFinder.Model
{
    /// <summary>
    /// Tables and columns of the Lightroom Classic catalog (.lrcat, SQLite) that hold the pictures' paths.
    /// </summary>
    public static class LrDatabaseMapping
    {
        public const string RootFolderTable = "AgLibraryRootFolder";
        public const string FolderTable = "AgLibraryFolder";
        public const string FileTable = "AgLibraryFile";
        public const string RootPath = "absolutePath";
        public const string FolderPath = "pathFromRoot";
        public const string FileName = "idx_filename";

        public const string AllFilesQuery =
            "SELECT r." + RootPath + ", f." + FolderPath + ", a." + FileName +
            " FROM " + FileTable + " a" +
            " JOIN " + FolderTable + " f ON a.folder = f.id_local" +
            " JOIN " + RootFolderTable + " r ON f.rootFolder = r.id_local";
    }
}
