using System;

namespace VisualImageFinder.Model
{
    /// <summary>
    /// The date folder a picture is organized into.
    /// </summary>
    public class DateInfo
    {
        public DateTime CreationDate { get; set; }
        public bool isDateTaken { get; set; }
        public int year { get; set; }
        public int month { get; set; }
        public int day { get; set; }
    }
}
