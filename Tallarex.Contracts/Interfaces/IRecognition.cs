using Tallarex.Contracts.Models;

namespace Tallarex.Contracts.Interfaces
{
    /// <summary>
    /// Finds the points, pig number and weight on a pair of images; null when recognition fails.
    /// </summary>
    public interface IRecognition
    {
        RecognitionOutput Recognize(RecognitionInput input);
    }
}
