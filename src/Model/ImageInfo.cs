/*
 * Only a data holder. No member computes or validates anything, so keeping paired fields
 * consistent rests on whoever fills them. Examples are CreationDate and creationDate, ModifiedDate
 * and modifiedDate, and DateTaken and TakenDate. Every member defaults to zero, false or null,
 * except IsProcessed.
 */
using System;
using System.Collections.Generic;
using EyeOpen.Imaging;

namespace VisualImageFinder.Model
{
    /// <summary>
    /// One scanned picture, or a group header row of the results list.
    /// </summary>
    public class ImageInfo
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public long FileSize { get; set; }
        public string extension { get; set; }
        public string directory { get; set; }
        public string destPath { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public DateTime DateTaken { get; set; }
        public DateTime TakenDate { get; set; }
        public long creationDate { get; set; }
        public long modifiedDate { get; set; }
        public long resolution { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public int GrpNumber { get; set; }
        public long FileId { get; set; }
        public bool Checked { get; set; }
        public bool IsGroup { get; set; }
        public bool AlreadyInGroup { get; set; }
        public bool ActionDone { get; set; }
        public bool IsDate { get; set; }
        public bool isDateTakenAvailable { get; set; }
        /// <summary>
        /// This is the only member with a non-default start: each new instance begins at 1, not 0.
        /// </summary>
        public int IsProcessed { get; set; } = 1;
        public string MD5HashCode { get; set; }
        public double Similarity { get; set; }
        public double MatchingBits { get; set; }
        public double HashSimilarity { get; set; }
        public ulong AverageHash { get; set; }
        /// <summary>
        /// Unlike the collections elsewhere, this list is not initialised, so it stays null until
        /// something assigns it.
        /// </summary>
        public List<bool> BrightnessHash { get; set; }
        public ComparableImage ComparableImage { get; set; }
    }
}
