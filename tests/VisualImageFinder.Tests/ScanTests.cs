using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using CustomEnumerator;
using CustomEnumerator.Model;
using EyeOpen.Imaging;
using VisualImageFinder.AppSettings;
using VisualImageFinder.Common;
using Xunit;

namespace VisualImageFinder.Tests
{
    /// <summary>
    /// The scan's file walker, file helpers and the three picture comparisons drawList relies on.
    /// </summary>
    [Collection("Settings.Default")]
    public class ScanTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "ScanTests_" + Guid.NewGuid().ToString("N"));

        public ScanTests()
        {
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private string Write(string relativePath, string content)
        {
            string path = Path.Combine(root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void EnumerateFilesOnly_ReturnsOnlyWantedFilesOnce_AndRaisesStop()
        {
            Write("inc/a.jpg", "a");
            Write("inc/sub/b.PNG", "b");
            Write("inc/sub/deeper/c.jpg", "c");
            Write("inc/skip/inner/d.jpg", "d");
            Write("inc/$RECYCLE.BIN/e.jpg", "e");
            Write("inc/empty.jpg", "");
            Write("inc/notes.txt", "n");
            // Windows hides by attribute; Mono ignores SetAttributes(Hidden) but reports dot-names as hidden.
            string hiddenFile = Write("inc/.hidden.jpg", "h");
            string hiddenDir = Path.GetDirectoryName(Write("inc/.hiddendir/f.jpg", "f"));
            File.SetAttributes(hiddenFile, File.GetAttributes(hiddenFile) | FileAttributes.Hidden);
            File.SetAttributes(hiddenDir, File.GetAttributes(hiddenDir) | FileAttributes.Hidden);
            Assert.True((File.GetAttributes(hiddenFile) & FileAttributes.Hidden) != 0);
            Assert.True((File.GetAttributes(hiddenDir) & FileAttributes.Hidden) != 0);

            EnumerationParameter pm = new EnumerationParameter
            {
                FileSearchPattern = "*.*",
                SearchDefinedFileTypes = true,
                IgnoreRecycleBinFile = true,
                IgnoreHiddenFile = true,
                IgnoreSystemFile = true,
                IgnoreZeroBytesFile = true
            };
            pm.IncludedDirectories.Add(Path.Combine(root, "inc"));
            pm.IncludedDirectories.Add(Path.Combine(root, "inc", "sub"));
            pm.ExcludedDirectories.Add(Path.Combine(root, "inc", "SKIP"));
            // As setExtensions fills them for a similar match with JPEG and PNG checked.
            pm.IncludedExtensions.AddRange(Settings.Default.extJPEG.ToLower().Split(';'));
            pm.IncludedExtensions.AddRange(Settings.Default.extPNG.ToLower().Split(';'));

            FileEnumerator enumerator = new FileEnumerator();
            int progress = 0;
            List<ScanProgressEventArgs> stops = new List<ScanProgressEventArgs>();
            enumerator.OnScanProgress += (s, e) => progress++;
            enumerator.OnScanStop += (s, e) => stops.Add(e);

            List<FileInfo> files = enumerator.EnumerateFilesOnly(pm);

            Assert.Equal(new[] { "a.jpg", "b.PNG", "c.jpg" }, files.Select(f => f.Name).OrderBy(n => n, StringComparer.Ordinal));
            Assert.True(progress > 0);
            Assert.Equal(3, Assert.Single(stops).FileCount);
        }

        [Fact]
        public void GetMD5HashFromFile_IsEqualOnlyForEqualContent()
        {
            byte[] first = Functions.GetMD5HashFromFile(Write("1.bin", "same"));
            byte[] second = Functions.GetMD5HashFromFile(Write("2.bin", "same"));
            byte[] other = Functions.GetMD5HashFromFile(Write("3.bin", "other"));
            Assert.Equal(first, second);
            Assert.NotEqual(first, other);
        }

        [Theory]
        [InlineData(1023L, "1023 B")]
        [InlineData(1024L, "1 KB")]
        [InlineData(1572864L, "1.5 MB")]
        public void BytesToString_StepsBy1024(long bytes, string expected)
        {
            Assert.Equal(expected.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), Functions.BytesToString(bytes));
        }

        private string SavePicture(string name, int width, int height, bool other)
        {
            string path = Path.Combine(root, name);
            using (Bitmap bitmap = new Bitmap(400, 300))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (LinearGradientBrush gradient = new LinearGradientBrush(new Rectangle(0, 0, 400, 300), other ? Color.Black : Color.Navy, other ? Color.Yellow : Color.White, other ? 90f : 0f))
            {
                g.FillRectangle(gradient, 0, 0, 400, 300);
                g.FillEllipse(other ? Brushes.White : Brushes.Red, other ? 20 : 220, 40, 140, 140);
                g.FillRectangle(other ? Brushes.DarkGreen : Brushes.Black, other ? 250 : 30, 180, 120, 90);
                using (Bitmap sized = new Bitmap(bitmap, width, height))
                {
                    sized.Save(path, ImageFormat.Png);
                }
            }
            return path;
        }

        // As getImageDetail prepares a picture: an 80-wide thumbnail, then 16x16 for ComparableImage.
        private static Tuple<ulong, List<bool>, ComparableImage> Prepare(string path)
        {
            using (Image image = Image.FromFile(path))
            using (Image thumb = image.GetThumbnailImage(80, 60 * image.Height / image.Width, null, IntPtr.Zero))
            {
                return Tuple.Create(CalculatedHash.AverageHash(thumb), CalculatedHash.GetHash(new Bitmap(thumb)), new ComparableImage(new Bitmap(thumb, 16, 16)));
            }
        }

        private static bool PassesDrawList(string first, string second)
        {
            Tuple<ulong, List<bool>, ComparableImage> a = Prepare(first);
            Tuple<ulong, List<bool>, ComparableImage> b = Prepare(second);
            return CalculatedHash.Similarity(a.Item1, b.Item1) >= 80
                && a.Item2.Zip(b.Item2, (x, y) => x == y).Count(eq => eq) >= 210
                && a.Item3.CalculateSimilarity(b.Item3) >= 0.80;
        }

        [Fact]
        public void Similarity_ResizedCopyPassesDrawList_DifferentPictureDoesNot()
        {
            string original = SavePicture("original.png", 400, 300, false);
            Assert.True(PassesDrawList(original, SavePicture("resized.png", 200, 150, false)));
            Assert.False(PassesDrawList(original, SavePicture("different.png", 400, 300, true)));
        }

        [Fact]
        public void GetDateTakenFromImage_ReadsDateTimeOriginalElseMinValue()
        {
            Assert.Equal(DateTime.MinValue, Functions.GetDateTakenFromImage(SavePicture("nodate.png", 40, 30, false)));
            Assert.Equal(DateTime.MinValue, Functions.GetDateTakenFromImage(Path.Combine(root, "missing.jpg")));

            byte[] jpeg;
            using (Bitmap bitmap = new Bitmap(16, 16))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
                jpeg = stream.ToArray();
            }
            // APP1 "Exif": little-endian TIFF header, IFD0 with the Exif IFD pointer (0x8769), Exif IFD with DateTimeOriginal (0x9003).
            byte[] exif = new byte[] { 0xFF, 0xE1, 0, 72, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0,
                (byte)'I', (byte)'I', 42, 0, 8, 0, 0, 0,
                1, 0, 0x69, 0x87, 4, 0, 1, 0, 0, 0, 26, 0, 0, 0, 0, 0, 0, 0,
                1, 0, 0x03, 0x90, 2, 0, 20, 0, 0, 0, 44, 0, 0, 0, 0, 0, 0, 0 }
                .Concat(Encoding.ASCII.GetBytes("2019:07:04 10:20:30\0")).ToArray();
            string dated = Path.Combine(root, "dated.jpg");
            File.WriteAllBytes(dated, jpeg.Take(2).Concat(exif).Concat(jpeg.Skip(2)).ToArray());
            Assert.Equal(new DateTime(2019, 7, 4, 10, 20, 30), Functions.GetDateTakenFromImage(dated));
        }
    }
}
