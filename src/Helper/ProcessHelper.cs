using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace VisualImageFinder.Helper
{
    /// <summary>
    /// Looks at the running programs and ends Adobe Lightroom before its catalog is read.
    /// </summary>
    public static class ProcessHelper
    {
        private static readonly string[] LightroomProcessNames = { "Lightroom", "Adobe Lightroom CEF Helper" };

        /// <summary>
        /// The file names ("Lightroom.exe") of the running programs; those that cannot be read are left out.
        /// </summary>
        public static HashSet<string> GetAllRunningProcessFileNames()
        {
            HashSet<string> fileNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    fileNames.Add(Path.GetFileName(process.MainModule.FileName));
                }
                catch (Exception)
                {
                }
                finally
                {
                    process.Dispose();
                }
            }
            return fileNames;
        }

        /// <summary>
        /// Asks Lightroom to close, and ends it when it has not closed within ten seconds.
        /// </summary>
        public static void CloseAdobe()
        {
            foreach (string name in LightroomProcessNames)
            {
                foreach (Process process in Process.GetProcessesByName(name))
                {
                    try
                    {
                        if (!process.CloseMainWindow() || !process.WaitForExit(10000))
                        {
                            process.Kill();
                            process.WaitForExit(5000);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        process.Dispose();
                    }
                }
            }
        }
    }
}
