using System.Runtime.InteropServices;

namespace VisualImageFinder
{
    /// <summary>
    /// A Win32 point (POINT).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// The sizes a window may take, as WM_GETMINMAXINFO hands them (MINMAXINFO).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MINMAXINFO
    {
        public POINT ptReserved;
        public POINT ptMaxSize;
        public POINT ptMaxPosition;
        public POINT ptMinTrackSize;
        public POINT ptMaxTrackSize;
    }
}
