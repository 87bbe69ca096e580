/*
 * Holds what recognition found on one image, set once through the constructor and read-only
 * afterwards. Verified checks the confidence of each point that is present against the fixed
 * threshold.
 */
namespace Tallarex.Contracts.Models
{
    /// <summary>
    /// What recognition found on one image. Point3 may be null.
    /// </summary>
    public class ImageOutput
    {
        private const int VerifiedRate = 50;

        public int Id { get; private set; }
        public int Weight { get; private set; }
        public string ImagePath { get; private set; }
        public RecognizedPoint Point1 { get; private set; }
        public RecognizedPoint Point2 { get; private set; }
        public RecognizedPoint Point3 { get; private set; }
        public ImageOutputStatus Status { get; private set; }

        /// <summary>
        /// True when every point the image has was recognised above 50.
        /// </summary>
        public bool Verified
        {
            get
            {
                foreach (RecognizedPoint point in new[] { Point1, Point2, Point3 })
                {
                    // The test is <=, so a rate of exactly 50 already fails. A null point is
                    // skipped, so an image with no points at all counts as verified.
                    if (point != null && point.RecognitionSuccessRate <= VerifiedRate)
                        return false;
                }
                return true;
            }
        }

        public ImageOutput(int id, int weight, string imagePath, RecognizedPoint point1, RecognizedPoint point2, RecognizedPoint point3, ImageOutputStatus status)
        {
            Id = id;
            Weight = weight;
            ImagePath = imagePath;
            Point1 = point1;
            Point2 = point2;
            Point3 = point3;
            Status = status;
        }
    }
}
