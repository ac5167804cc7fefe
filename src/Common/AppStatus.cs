namespace VisualImageFinder.Common
{
    /// <summary>
    /// The licence state of the program.
    /// </summary>
    public enum AppStatus
    {
        Unregistered,
        LocalRegistered
    }
}
