using System.IO;

namespace Tallarex.Contracts.Models
{
    /// <summary>
    /// A pair of images and the pig folder they were found in.
    /// </summary>
    public class RecognitionInput
    {
        public string ImagePath1 { get; private set; }
        public string ImagePath2 { get; private set; }
        public DirectoryInfo ImagesDirectory { get; private set; }

        public RecognitionInput(string imagePath1, string imagePath2, DirectoryInfo imagesDirectory)
        {
            ImagePath1 = imagePath1;
            ImagePath2 = imagePath2;
            ImagesDirectory = imagesDirectory;
        }
    }
}
