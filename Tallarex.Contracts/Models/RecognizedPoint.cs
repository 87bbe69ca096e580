namespace Tallarex.Contracts.Models
{
    /// <summary>
    /// A point found on an image, with the recogniser's confidence in percent. X and Y can be
    /// moved by the user.
    /// </summary>
    public class RecognizedPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public int RecognitionSuccessRate { get; private set; }

        public RecognizedPoint(double x, double y, int recognitionSuccessRate)
        {
            X = x;
            Y = y;
            RecognitionSuccessRate = recognitionSuccessRate;
        }
    }
}
