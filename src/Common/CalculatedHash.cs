using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace VisualImageFinder.Common
{
    /// <summary>
    /// Perceptual hashes of pictures: a 64-bit average hash and a 256-bit brightness hash.
    /// </summary>
    public static class CalculatedHash
    {
        /// <summary>64-bit average hash: the picture shrunk to 8x8 grey, a bit set where a pixel is at least the mean.</summary>
        public static ulong AverageHash(Image image)
        {
            double[] grey = Shrink(image, 8);
            double mean = Mean(grey);
            ulong hash = 0;
            for (int i = 0; i < grey.Length; i++)
            {
                if (grey[i] >= mean)
                {
                    hash |= 1UL << i;
                }
            }
            return hash;
        }

        /// <summary>256 bits: the picture shrunk to 16x16 grey, a bit true where a pixel is at least the mean brightness.</summary>
        public static List<bool> GetHash(Bitmap bitmap)
        {
            double[] grey = Shrink(bitmap, 16);
            double mean = Mean(grey);
            List<bool> hash = new List<bool>(grey.Length);
            foreach (double value in grey)
            {
                hash.Add(value >= mean);
            }
            return hash;
        }

        /// <summary>Percentage (0..100) of the 64 bits on which two average hashes agree.</summary>
        public static double Similarity(ulong hash1, ulong hash2)
        {
            ulong different = hash1 ^ hash2;
            int differentBits = 0;
            while (different != 0)
            {
                different &= different - 1;
                differentBits++;
            }
            return (64 - differentBits) * 100.0 / 64;
        }

        // The picture drawn at size x size with smoothing, as luma values 0..255, row by row.
        private static double[] Shrink(Image image, int size)
        {
            double[] grey = new double[size * size];
            using (Bitmap small = new Bitmap(size, size, PixelFormat.Format32bppArgb))
            {
                using (Graphics graphics = Graphics.FromImage(small))
                using (ImageAttributes attributes = new ImageAttributes())
                {
                    attributes.SetWrapMode(WrapMode.TileFlipXY);
                    graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
                    graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    graphics.DrawImage(image, new Rectangle(0, 0, size, size), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                }

                for (int y = 0; y < size; y++)
                {
                    for (int x = 0; x < size; x++)
                    {
                        Color c = small.GetPixel(x, y);
                        grey[y * size + x] = 0.299 * c.R + 0.587 * c.G + 0.114 * c.B;
                    }
                }
            }
            return grey;
        }

        private static double Mean(double[] values)
        {
            double sum = 0;
            foreach (double value in values)
            {
                sum += value;
            }
            return sum / values.Length;
        }
    }
}
