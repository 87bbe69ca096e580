using System;

namespace Tallarex.Contracts.Models
{
    /// <summary>
    /// Recognition of both images of a pair. The thicknesses are computed from the points on each
    /// call, so a moved point changes them.
    /// </summary>
    public class RecognitionOutput
    {
        public ImageOutput ImageOutput1 { get; private set; }
        public ImageOutput ImageOutput2 { get; private set; }

        public RecognitionOutput(ImageOutput imageOutput1, ImageOutput imageOutput2)
        {
            ImageOutput1 = imageOutput1;
            ImageOutput2 = imageOutput2;
        }

        public double GetFatThickness1()
        {
            return Distance(ImageOutput1.Point1, ImageOutput1.Point2);
        }

        public double GetFatThickness2()
        {
            return Distance(ImageOutput2.Point1, ImageOutput2.Point2);
        }

        /// <summary>
        /// From point 2 to point 3 on the image that has a point 3, image 1 first; 0 when neither has.
        /// </summary>
        public double GetMuscleThickness()
        {
            ImageOutput output = ImageOutput1.Point3 != null ? ImageOutput1 : ImageOutput2;
            return output.Point3 != null ? Distance(output.Point2, output.Point3) : 0;
        }

        private static double Distance(RecognizedPoint a, RecognizedPoint b)
        {
            double dx = a.X - b.X;
            double dy = a.Y - b.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
