/*
 * Static helpers with no shared state beyond constants, covering folder-list checks, file hashing,
 * size text, the network flag, Lightroom detection, a file's shell properties sheet and the EXIF
 * capture date. The two list checks read each item's path through ItemPath and TrimSeparators, so
 * ListBoxItems and plain strings compare alike and case is ignored. The date, network and
 * Lightroom helpers swallow errors and return a neutral value.
 */
using System;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Controls;
using Microsoft.Win32;

namespace VisualImageFinder.Common
{
    /// <summary>
    /// Helpers the window uses for paths, files, pictures and the machine it runs on.
    /// </summary>
    public static class Functions
    {
        private const int DateTimeOriginalTag = 0x9003;
        private const uint SEE_MASK_INVOKEIDLIST = 0x0000000C;
        private const int SW_SHOW = 5;
        private static readonly string[] SizeUnits = { "B", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// Sequential Unicode layout makes the fields line up with the Win32 SHELLEXECUTEINFOW
        /// structure, so their order and types must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHELLEXECUTEINFO
        {
            public int cbSize;
            public uint fMask;
            public IntPtr hwnd;
            public string lpVerb;
            public string lpFile;
            public string lpParameters;
            public string lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            public string lpClass;
            public IntPtr hkeyClass;
            public uint dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ShellExecuteEx(ref SHELLEXECUTEINFO lpExecInfo);

        /// <summary>True when the list already holds this path (as a ListBoxItem's content or a plain string).</summary>
        public static bool ISItemExist(ListBox listBox, string path)
        {
            string wanted = TrimSeparators(path);
            // Both sides are trimmed, so "C:\Photos\" and "C:\Photos" match; an item with no
            // content yields null and never equals a non-null path.
            return listBox.Items.Cast<object>().Any(item => string.Equals(TrimSeparators(ItemPath(item)), wanted, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>True when another listed folder is a proper parent of this one.</summary>
        public static bool ISPathParentExist(ListBox listBox, string path)
        {
            string child = TrimSeparators(path);
            foreach (object item in listBox.Items)
            {
                string parent = TrimSeparators(ItemPath(item));
                // Example: parent "C:\Pics" (7 chars) and child "C:\Pics\2020" give true because
                // child[7] is '\'. "C:\Pictures" fails the separator test, and an equal path fails
                // the length test, so a folder is never its own parent.
                if (!string.IsNullOrEmpty(parent) && child != null
                    && child.Length > parent.Length
                    && child.StartsWith(parent, StringComparison.OrdinalIgnoreCase)
                    && IsSeparator(child[parent.Length]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>True for a network path such as \\server\share (also \\?\UNC\server\share).</summary>
        public static bool PathIsUNC(string path)
        {
            if (string.IsNullOrEmpty(path) || !path.StartsWith(@"\\", StringComparison.Ordinal))
            {
                return false;
            }
            // A \\?\ long-path prefix counts as network only when UNC\ follows, so \\?\C:\ stays
            // local.
            if (path.StartsWith(@"\\?\", StringComparison.Ordinal))
            {
                return path.StartsWith(@"\\?\UNC\", StringComparison.OrdinalIgnoreCase);
            }
            // Rejects a bare "\\", a third separator and device paths under \\.\.
            return path.Length > 2 && path[2] != '\\' && path[2] != '/' && !path.StartsWith(@"\\.\", StringComparison.Ordinal);
        }

        public static byte[] GetMD5HashFromFile(string fileName)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return md5.ComputeHash(stream);
            }
        }

        /// <summary>A size in 1024 steps with one decimal: "0 B", "1 KB", "1.5 MB".</summary>
        public static string BytesToString(long byteCount)
        {
            double value = Math.Abs((double)byteCount);
            int unit = 0;
            // Example: 1536 is divided once to 1.5 with unit KB, giving "1.5 KB". The loop stops
            // at TB however large the value.
            while (value >= 1024 && unit < SizeUnits.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            value = Math.Round(value, 1);
            // Rounding can reach 1024 again. Example: 1048575 B is 1023.999 KB, which rounds to
            // 1024, so it is divided once more and shows as "1 MB".
            if (value >= 1024 && unit < SizeUnits.Length - 1)
            {
                value = Math.Round(value / 1024, 1);
                unit++;
            }
            // The sign comes from the original count because value was taken with Math.Abs.
            string sign = byteCount < 0 ? "-" : string.Empty;
            // "0.#" drops a zero decimal, and the current culture picks the decimal separator.
            return sign + value.ToString("0.#", CultureInfo.CurrentCulture) + " " + SizeUnits[unit];
        }

        /// <summary>True when a network connection is up; no host is contacted.</summary>
        public static bool CheckForInternetConnection()
        {
            try
            {
                return NetworkInterface.GetIsNetworkAvailable();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>True when Adobe Lightroom (Classic or CC) is found in the registry or under Program Files.</summary>
        public static bool IsLightRoomInstalled()
        {
            return IsLightroomInRegistry() || IsLightroomInProgramFiles();
        }

        /// <summary>Opens the shell's properties sheet of a file.</summary>
        public static void ShowFileProperties(string fileName)
        {
            SHELLEXECUTEINFO info = new SHELLEXECUTEINFO();
            // The shell checks cbSize, so it must be the marshalled size of the struct, not a
            // managed size.
            info.cbSize = Marshal.SizeOf(info);
            info.fMask = SEE_MASK_INVOKEIDLIST;
            info.lpVerb = "properties";
            info.lpFile = fileName;
            info.nShow = SW_SHOW;
            // The result is ignored, so a failure simply shows nothing.
            ShellExecuteEx(ref info);
        }

        /// <summary>The EXIF DateTimeOriginal of a picture; DateTime.MinValue when it has none or cannot be read.</summary>
        public static DateTime GetDateTakenFromImage(string path)
        {
            try
            {
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(path))
                {
                    // GetPropertyItem throws for an id the image lacks, so presence is checked
                    // first.
                    if (Array.IndexOf(image.PropertyIdList, DateTimeOriginalTag) < 0)
                    {
                        return DateTime.MinValue;
                    }
                    PropertyItem item = image.GetPropertyItem(DateTimeOriginalTag);
                    // EXIF ASCII values end in a NUL, which is stripped before the exact parse.
                    // The date part uses colons, as in "yyyy:MM:dd".
                    string text = Encoding.ASCII.GetString(item.Value).TrimEnd('\0').Trim();
                    DateTime taken;
                    // Text in any other shape falls through to DateTime.MinValue, the same result
                    // as a missing tag.
                    if (DateTime.TryParseExact(text, "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out taken))
                    {
                        return taken;
                    }
                }
            }
            catch (Exception)
            {
            }
            return DateTime.MinValue;
        }

        private static string ItemPath(object item)
        {
            ListBoxItem listBoxItem = item as ListBoxItem;
            // Other item types, such as custom objects, yield null and therefore never match.
            return listBoxItem != null ? listBoxItem.Content?.ToString() : item as string;
        }

        private static string TrimSeparators(string path)
        {
            // Removes every trailing separator. A null path stays null, and "C:\" becomes "C:".
            return path?.TrimEnd('\\', '/');
        }

        private static bool IsSeparator(char c)
        {
            return c == '\\' || c == '/';
        }

        private static bool IsLightroomInRegistry()
        {
            // Covers both machine-wide and per-user installs. Any sub key of SOFTWARE\Adobe whose
            // name starts with "Lightroom" counts.
            foreach (RegistryKey hive in new[] { Registry.LocalMachine, Registry.CurrentUser })
            {
                using (RegistryKey adobe = hive.OpenSubKey(@"SOFTWARE\Adobe"))
                {
                    if (adobe != null && adobe.GetSubKeyNames().Any(name => name.StartsWith("Lightroom", StringComparison.OrdinalIgnoreCase)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static bool IsLightroomInProgramFiles()
        {
            foreach (Environment.SpecialFolder folder in new[] { Environment.SpecialFolder.ProgramFiles, Environment.SpecialFolder.ProgramFilesX86 })
            {
                string adobe = Path.Combine(Environment.GetFolderPath(folder), "Adobe");
                // "*Lightroom*" matches any folder under Adobe whose name contains Lightroom
                // anywhere.
                if (Directory.Exists(adobe) && Directory.EnumerateDirectories(adobe, "*Lightroom*").Any())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
