/*
 * Tests ImagesProcessor against a recognizer that can return a scale failure, return null or
 * throw. Registering that recognizer in the global container is what makes the processor use it.
 * The test checks that each outcome fails only its own item. It also checks the status, pig
 * number, weight, message and progress values set on the items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tallarex.BusinessLayer.Processing;
using Tallarex.Contracts.Interfaces;
using Tallarex.Contracts.Models;
using Tallarex.Contracts.Utils;
using Xunit;

namespace Tallarex.Tests
{
    public class ImagesProcessorTests
    {
        // Answers by the first image's name: "scale" gives FailedScale with pig number 58, "none"
        // gives null, anything else throws.
        private class TestRecognition : IRecognition
        {
            public RecognitionOutput Recognize(RecognitionInput input)
            {
                string name = Path.GetFileNameWithoutExtension(input.ImagePath1);
                if (name.StartsWith("none"))
                    return null;
                if (!name.StartsWith("scale"))
                    throw new InvalidOperationException("recognizer broke");
                var p = new RecognizedPoint(1, 1, 90);
                // Only image 2 reports FailedScale, and its pig number 58 differs from the folder
                // number 57.
                return new RecognitionOutput(
                    new ImageOutput(58, 100, input.ImagePath1, p, p, null, ImageOutputStatus.Ok),
                    new ImageOutput(58, 100, input.ImagePath2, p, p, null, ImageOutputStatus.FailedScale));
            }
        }

        /// <summary>
        /// Every item starts with pig number 7. The folder name begins with digits, and both images
        /// lie under its OB1 subfolder.
        /// </summary>
        private static ProcessingResult Item(string pigFolder, string image)
        {
            return new ProcessingResult
            {
                PigNumber = 7,
                Input = new RecognitionInput("/data/" + pigFolder + "/OB1/" + image + "_1.png", "/data/" + pigFolder + "/OB1/" + image + "_2.png", new DirectoryInfo("/data/" + pigFolder))
            };
        }

        [Fact]
        public void ScaleNullAndThrowingRecognitionEachFailOnlyTheirItem()
        {
            // This registration replaces any earlier IRecognition in the shared container.
            IocFactory.Container.Register<IRecognition>(c => new TestRecognition());
            var items = new List<ProcessingResult> { Item("57scale", "scale"), Item("59none", "none"), Item("60boom", "boom") };
            var progress = new List<double>();

            Assert.True(new ImagesProcessor().Process(items, progress.Add));

            Assert.Equal(new[] { ImageOutputStatus.FailedScale, ImageOutputStatus.Failed, ImageOutputStatus.Failed }, items.Select(x => x.Status).ToArray());
            // 57scale takes 58 from recognition. 59none keeps the number from its folder name.
            // 60boom keeps the preset 7.
            Assert.Equal(new[] { 58, 59, 7 }, items.Select(x => x.PigNumber));
            // The message joins a scale complaint naming image 2's path with the mismatch between
            // the found 58 and the folder's 57.
            Assert.Equal("Snímek nemá správné měřítko [/data/57scale/OB1/scale_2.png] , U zvířete { 58 } neshoduje nalezené číslo s ID prasete, které nalezeno bylo { 57 } ", items[0].Message);
            Assert.Equal(100, items[0].Weight);
            Assert.Equal("Chyba: při zpracování snímků došlo k chybě", items[1].Message);
            Assert.Null(items[1].Recognition);
            // The exception's own message becomes the item's message.
            Assert.Equal("recognizer broke", items[2].Message);
            // Progress is reported as a fraction of the three items, and only after the first two.
            Assert.Equal(new[] { 1 / 3.0, 2 / 3.0 }, progress);
        }
    }
}
