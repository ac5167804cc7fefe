/*
 * Gathers the FileInfo objects for a scan by walking each included root depth-first with an
 * explicit stack. It skips excluded folders, reparse points and, when asked, hidden, system and
 * recycle-bin folders, and it filters files by attributes, size and extension. Errors of the kinds
 * IsSkippable accepts drop only the folder or file that raised them. A progress event follows each
 * folder read, and a stop event fires from a finally block, so listeners hear about the end even
 * when the walk throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CustomEnumerator.Model;

namespace CustomEnumerator
{
    /// <summary>
    /// Walks the included folders and their subfolders and collects the files the parameters let through.
    /// </summary>
    public class FileEnumerator
    {
        /// <summary>
        /// These names are matched against a folder's own name, ignoring case, at any depth of the
        /// tree.
        /// </summary>
        private static readonly string[] RecycleBinNames = { "$RECYCLE.BIN", "RECYCLER" };

        /// <summary>Raised on the calling thread for each folder read.</summary>
        public event EventHandler<ScanProgressEventArgs> OnScanProgress;

        /// <summary>Raised once on the calling thread when the walk ends.</summary>
        public event EventHandler<ScanProgressEventArgs> OnScanStop;

        /// <summary>
        /// ExcludedDirectories and IncludedExtensions must not be null: their LINQ calls run before
        /// the try block, so a null list throws before any event is raised.
        /// </summary>
        public List<FileInfo> EnumerateFilesOnly(EnumerationParameter pm)
        {
            List<FileInfo> files = new List<FileInfo>();
            // Keyed by full path ignoring letter case, so each file appears in the result at most
            // once.
            HashSet<string> seenFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Shared across all roots. With roots C:\A and C:\A\B, C:\A\B is read while walking
            // C:\A, and when it comes up as a root it is already in the set and is skipped.
            HashSet<string> seenFolders = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Exclusions are normalized once, in the same way as walked folders, and blank entries
            // or entries that fail normalization are dropped, so IsExcluded compares full paths
            // without trailing separators.
            List<string> excluded = pm.ExcludedDirectories
                .Where(p => !string.IsNullOrWhiteSpace(p))
                .Select(NormalizePath)
                .Where(p => p != null)
                .ToList();
            // Trimmed and lowercased here so that ordinal comparison works. For example, " .JPG"
            // becomes ".jpg", which matches FileInfo.Extension once that is lowercased too.
            HashSet<string> extensions = new HashSet<string>(
                pm.IncludedExtensions.Select(e => e.Trim().ToLowerInvariant()),
                StringComparer.Ordinal);
            // A null or empty pattern becomes "*", which lets GetFiles return every name.
            string pattern = string.IsNullOrEmpty(pm.FileSearchPattern) ? "*" : pm.FileSearchPattern;
            // Holds the last folder actually read, and stays empty if none was read, which is the
            // path OnScanStop then reports.
            string currentPath = string.Empty;

            try
            {
                foreach (string root in pm.IncludedDirectories)
                {
                    if (string.IsNullOrWhiteSpace(root))
                    {
                        continue;
                    }

                    // A new stack for each root. The DirectoryInfo constructor throws on an
                    // invalid path, and the catch then skips that root only.
                    Stack<DirectoryInfo> pending = new Stack<DirectoryInfo>();
                    try
                    {
                        pending.Push(new DirectoryInfo(root));
                    }
                    catch (Exception ex) when (IsSkippable(ex))
                    {
                        continue;
                    }

                    while (pending.Count > 0)
                    {
                        DirectoryInfo folder = pending.Pop();
                        string folderPath = NormalizePath(folder.FullName);
                        // The Add comes last, so excluded folders and folders that fail
                        // normalization are never recorded as seen.
                        if (folderPath == null || IsExcluded(folderPath, excluded) || !seenFolders.Add(folderPath))
                        {
                            continue;
                        }

                        currentPath = folder.FullName;
                        DirectoryInfo[] subfolders = ReadSubfolders(folder);
                        // Pushing in reverse keeps GetDirectories order. For [A, B, C], C is
                        // pushed first and A last, so A is popped next, and this folder's files
                        // are listed before any of its subfolders are read.
                        for (int i = subfolders.Length - 1; i >= 0; i--)
                        {
                            if (IsWalkable(subfolders[i], pm))
                            {
                                pending.Push(subfolders[i]);
                            }
                        }

                        foreach (FileInfo file in ReadFiles(folder, pattern))
                        {
                            // IsWanted runs before Add, so a rejected file is never marked as
                            // seen.
                            if (IsWanted(file, pm, extensions) && seenFiles.Add(file.FullName))
                            {
                                files.Add(file);
                            }
                        }

                        // Fires once for every folder read, even one with no matching files, and
                        // carries the running total of collected files.
                        OnScanProgress?.Invoke(this, new ScanProgressEventArgs(currentPath, files.Count));
                    }
                }
            }
            finally
            {
                // Runs both when the walk ends normally and when an exception escapes; in the
                // second case the exception propagates after the event.
                OnScanStop?.Invoke(this, new ScanProgressEventArgs(currentPath, files.Count));
            }

            return files;
        }

        private static DirectoryInfo[] ReadSubfolders(DirectoryInfo folder)
        {
            try
            {
                return folder.GetDirectories();
            }
            catch (Exception ex) when (IsSkippable(ex))
            {
                return new DirectoryInfo[0];
            }
        }

        private static FileInfo[] ReadFiles(DirectoryInfo folder, string pattern)
        {
            try
            {
                return folder.GetFiles(pattern, SearchOption.TopDirectoryOnly);
            }
            catch (Exception ex) when (IsSkippable(ex))
            {
                return new FileInfo[0];
            }
        }

        // Subfolders only: an included root is walked even when it is hidden (drive roots are Hidden|System).
        private static bool IsWalkable(DirectoryInfo folder, EnumerationParameter pm)
        {
            if (pm.IgnoreRecycleBinFile && RecycleBinNames.Any(n => string.Equals(folder.Name, n, StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }

            try
            {
                // Reading Attributes can throw, for example for a folder removed since it was
                // listed, and the catch below then skips that folder.
                FileAttributes attributes = folder.Attributes;
                if ((attributes & FileAttributes.ReparsePoint) != 0)
                {
                    return false; // junctions and links can loop back into the tree
                }
                if (pm.IgnoreHiddenFile && (attributes & FileAttributes.Hidden) != 0)
                {
                    return false;
                }
                if (pm.IgnoreSystemFile && (attributes & FileAttributes.System) != 0)
                {
                    return false;
                }
            }
            catch (Exception ex) when (IsSkippable(ex))
            {
                return false;
            }

            return true;
        }

        private static bool IsWanted(FileInfo file, EnumerationParameter pm, HashSet<string> extensions)
        {
            try
            {
                FileAttributes attributes = file.Attributes;
                if (pm.IgnoreHiddenFile && (attributes & FileAttributes.Hidden) != 0)
                {
                    return false;
                }
                if (pm.IgnoreSystemFile && (attributes & FileAttributes.System) != 0)
                {
                    return false;
                }
                // The size test applies only when zero-byte files are to be left out.
                if (pm.IgnoreZeroBytesFile && file.Length == 0)
                {
                    return false;
                }
                // For "photo.JPG" the extension ".jpg" is looked up. When SearchDefinedFileTypes
                // is false, files of every extension pass this test.
                if (pm.SearchDefinedFileTypes && !extensions.Contains(file.Extension.ToLowerInvariant()))
                {
                    return false;
                }
            }
            catch (Exception ex) when (IsSkippable(ex))
            {
                return false;
            }

            return true;
        }

        private static bool IsExcluded(string folderPath, List<string> excluded)
        {
            foreach (string ex in excluded)
            {
                // Matches either the exact path or the path followed by a separator, so excluding
                // C:\Photos skips C:\Photos\Old but not C:\Photos2.
                if (string.Equals(folderPath, ex, StringComparison.OrdinalIgnoreCase)
                    || folderPath.StartsWith(ex + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private static string NormalizePath(string path)
        {
            try
            {
                // Resolves relative parts and drops trailing separators, so "C:\Pics\" and
                // "C:\Pics" compare equal, and a drive root such as "C:\" becomes "C:".
                return Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }
            catch (Exception ex) when (IsSkippable(ex))
            {
                return null;
            }
        }

        /// <summary>
        /// These exception types mean skip this item. The IOException branch also covers missing
        /// folders and paths that are too long, and ArgumentException and NotSupportedException
        /// cover malformed paths. Any other exception propagates out of EnumerateFilesOnly.
        /// </summary>
        private static bool IsSkippable(Exception ex)
        {
            return ex is UnauthorizedAccessException
                || ex is IOException
                || ex is System.Security.SecurityException
                || ex is ArgumentException
                || ex is NotSupportedException;
        }
    }
}
