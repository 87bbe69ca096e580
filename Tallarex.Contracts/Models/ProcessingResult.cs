using System;

namespace Tallarex.Contracts.Models
{
    /// <summary>
    /// One graded pair: its input, what recognition found and the outcome. Ordered by PigNumber.
    /// </summary>
    public class ProcessingResult : IComparable<ProcessingResult>
    {
        public RecognitionInput Input { get; set; }
        public RecognitionOutput Recognition { get; set; }
        public int PigNumber { get; set; }
        public int Weight { get; set; }
        public ImageOutputStatus Status { get; set; }
        public string Message { get; set; }

        public int CompareTo(ProcessingResult other)
        {
            return PigNumber.CompareTo(other.PigNumber);
        }
    }
}
