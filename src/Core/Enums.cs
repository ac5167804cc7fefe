namespace VisualImageFinder.Core
{
    /// <summary>
    /// Scan modes of the main window; SearchDuplicates is the name the search code reads for a system scan.
    /// </summary>
    public enum ScanMode
    {
        SystemScan = 0,
        SearchDuplicates = SystemScan,
        LightRoomClassic = 1,
        LightRoomCC,
        MobileScan,
        CloudScan,
        CloudMode,
        CleanEmptyFolders,
        ImageOrganizer,
        ScanByImage,
        ScanByDate
    }

    /// <summary>
    /// Which list of the scan-by-image mode is in use.
    /// </summary>
    public enum Selected
    {
        folder,
        file
    }

    public enum OrganizeFiles
    {
        All
    }

    public enum OrganizeBy
    {
        dateCreated,
        DateModified,
        DateTaken
    }

    public enum FileOperation
    {
        copy,
        move
    }

    public enum OrganizeAs
    {
        YMD,
        YM,
        Y
    }

    public enum DateFormat
    {
        YMD,
        MDY,
        DMY
    }
}
