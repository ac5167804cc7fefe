/*
 * A plain settings object with no behaviour. The folder and extension lists start empty rather
 * than null, so a caller can add entries at once. The file pattern starts as "*", and every flag
 * starts false.
 */
using System.Collections.Generic;

namespace CustomEnumerator.Model
{
    /// <summary>
    /// What FileEnumerator walks and which folders and files it leaves out.
    /// </summary>
    public class EnumerationParameter
    {
        public List<string> IncludedDirectories { get; set; } = new List<string>();
        public List<string> ExcludedDirectories { get; set; } = new List<string>();
        public List<string> IncludedExtensions { get; set; } = new List<string>();
        public string FileSearchPattern { get; set; } = "*";
        public bool SearchDefinedFileTypes { get; set; }
        public bool IgnoreRecycleBinFile { get; set; }
        public bool IgnoreHiddenFile { get; set; }
        public bool IgnoreSystemFile { get; set; }
        public bool IgnoreZeroBytesFile { get; set; }
    }
}
