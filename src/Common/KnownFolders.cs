/*
 * Maps each KnownFolder value to a folder path by asking the shell with the folder's identifier
 * and returning the string it allocates. If the shell call fails, returns non-zero, or throws, the
 * path is built from Environment.SpecialFolder or, for Downloads, from the user profile.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace VisualImageFinder.Common
{
    /// <summary>
    /// The user's known folders.
    /// </summary>
    public enum KnownFolder
    {
        /// <summary>
        /// The members take the values 0 through 5 in this order, and GetPath uses those values as
        /// indexes into FolderIds.
        /// </summary>
        Desktop,
        Documents,
        Music,
        Pictures,
        Videos,
        Downloads
    }

    /// <summary>
    /// Finds the user's known folders through the shell (SHGetKnownFolderPath).
    /// </summary>
    public static class KnownFolders
    {
        /// <summary>
        /// Indexed by the enum's integer value, so these six entries must stay in the same order as
        /// the six KnownFolder members. A member added to the enum without an entry here makes the
        /// index throw inside GetPath's try, and the catch sends it to FallbackPath.
        /// </summary>
        private static readonly Guid[] FolderIds =
        {
            new Guid("B4BFCC3A-DB2C-424C-B029-7FE99A87C641"),
            new Guid("FDD39AD0-238F-46AF-ADB4-6C85480369C7"),
            new Guid("4BD8D571-6D19-48D3-BE97-422220080E43"),
            new Guid("33E28130-4E1E-4676-835A-98395C3BC3BB"),
            new Guid("18989B1D-99B5-455B-841C-AB7C74E4DDFC"),
            new Guid("374DE290-123F-4565-9164-39C4925E467B")
        };

        /// <summary>
        /// LPStruct marshals the Guid by reference. A zero flag and a zero token ask for the
        /// calling user's folder, and ppszPath receives a string that the shell allocates.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr ppszPath);

        public static string GetPath(KnownFolder knownFolder)
        {
            try
            {
                IntPtr pszPath;
                // Zero is the success code. Any other result skips the copy and falls through to
                // FallbackPath.
                if (SHGetKnownFolderPath(FolderIds[(int)knownFolder], 0, IntPtr.Zero, out pszPath) == 0)
                {
                    string path = Marshal.PtrToStringUni(pszPath);
                    // The string is copied into managed memory on the line above before the
                    // shell's buffer is released here with FreeCoTaskMem.
                    Marshal.FreeCoTaskMem(pszPath);
                    return path;
                }
            }
            catch (Exception)
            {
            }
            return FallbackPath(knownFolder);
        }

        private static string FallbackPath(KnownFolder knownFolder)
        {
            switch (knownFolder)
            {
                case KnownFolder.Desktop:
                    return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                case KnownFolder.Documents:
                    return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                case KnownFolder.Music:
                    return Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                case KnownFolder.Pictures:
                    return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                case KnownFolder.Videos:
                    return Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
                // This branch takes Downloads and also any value outside the cases above.
                default:
                    // No special folder names Downloads: it is the one beside the user's profile.
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
            }
        }
    }
}
