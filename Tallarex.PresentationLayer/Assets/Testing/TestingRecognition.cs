/*
 * Produces a randomized RecognitionOutput without analysing image content. Both images share one
 * random id and weight, and each image gets points at half its width with fixed vertical values. A
 * third point appears on exactly one of the two images.
 */
using System;
using Tallarex.Contracts.Interfaces;
using Tallarex.Contracts.Models;
using System.Drawing;

namespace Tallarex.PresentationLayer.Assets.Testing
{
    class TestingRecognition : IRecognition
    {
        public RecognitionOutput Recognize(RecognitionInput input)
        {
            // The bitmaps are opened only to read their widths; a missing or unreadable path makes
            // the constructor throw.
            Bitmap image1 = new Bitmap(input.ImagePath1);
            Bitmap image2 = new Bitmap(input.ImagePath2);
            // An even current millisecond puts the third point on image 1, an odd one puts it on
            // image 2.
            bool point3OnImage1 = (DateTime.Now.Millisecond % 2) == 0;

            // Id and weight are drawn from [20, 5000) and [70, 120), with the upper bound
            // excluded.
            Random rnd = new Random();
            int testingPigId = rnd.Next(20, 5000);
            int testingPigWeight = rnd.Next(70, 120);

            // Each point's third argument comes from a Random seeded with the current millisecond,
            // drawn from the given range with the upper bound excluded.
            RecognitionOutput output = new RecognitionOutput(
                new ImageOutput(testingPigId, testingPigWeight, input.ImagePath1, 
                    new RecognizedPoint(image1.Width * 0.5, 10, new Random(DateTime.Now.Millisecond).Next(80, 100)),
                    new RecognizedPoint(image1.Width * 0.5, 20, new Random(DateTime.Now.Millisecond).Next(40, 100)),
                    point3OnImage1 ? new RecognizedPoint(image1.Width * 0.5, 70, new Random(DateTime.Now.Millisecond).Next(60, 100)) : null,
                    ImageOutputStatus.Ok
                ),
                new ImageOutput(testingPigId, testingPigWeight, input.ImagePath2,
                    new RecognizedPoint(image2.Width * 0.5, 5, new Random(DateTime.Now.Millisecond).Next(80, 100)),
                    new RecognizedPoint(image2.Width * 0.5, 40, new Random(DateTime.Now.Millisecond).Next(70, 100)),
                    point3OnImage1 ? null : new RecognizedPoint(image2.Width * 0.5, 60, new Random(DateTime.Now.Millisecond).Next(40, 100)),
                    ImageOutputStatus.Ok
                )
            );
            image1.Dispose();
            image2.Dispose();
            return output;
        }
    }
}
