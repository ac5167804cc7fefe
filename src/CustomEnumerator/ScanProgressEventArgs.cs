using System;

namespace CustomEnumerator
{
    /// <summary>
    /// The folder FileEnumerator is at and how many files it has kept so far.
    /// </summary>
    public class ScanProgressEventArgs : EventArgs
    {
        public ScanProgressEventArgs(string currentPath, int fileCount)
        {
            CurrentPath = currentPath;
            FileCount = fileCount;
        }

        public string CurrentPath { get; }
        public int FileCount { get; }
    }
}
