using System;

namespace VisualImageFinder.Model
{
    /// <summary>
    /// One move recorded in a history file.
    /// </summary>
    public class HistoryDetails
    {
        public DateTime dateTime { get; set; }
        public string dest { get; set; }
        public string xmlFilePath { get; set; }
    }
}
