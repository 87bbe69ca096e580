/*
 * Tests for CSVHandler. They write results of every status, check the exact rows and the split
 * between the main and faulted files, and read a file back. They also check how a missing folder
 * and an unknown status are handled. Each test gets its own temporary folder, which Dispose
 * deletes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Tallarex.BusinessLayer.Utils;
using Tallarex.Contracts.Models;
using Xunit;

namespace Tallarex.Tests
{
    public class CSVHandlerTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "csv-" + Guid.NewGuid().ToString("N"));

        public CSVHandlerTests()
        {
            // The invariant culture fixes the decimal separator, so the expected rows use "5.00".
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Both images share the given status. Image 1 carries point 3, so muscle thickness comes
        /// from it.
        /// </summary>
        private static ProcessingResult Result(int number, ImageOutputStatus status, int weight = 100)
        {
            // Fat 1 is 5, fat 2 is 12, muscle is 10.
            var recognition = new RecognitionOutput(
                new ImageOutput(number, weight, "a.png", new RecognizedPoint(0, 0, 90), new RecognizedPoint(3, 4, 90), new RecognizedPoint(3, 14, 90), status),
                new ImageOutput(number, weight, "b.png", new RecognizedPoint(0, 0, 90), new RecognizedPoint(0, 12, 90), null, status));
            return new ProcessingResult { PigNumber = number, Weight = weight, Status = status, Recognition = recognition, Message = "m" + number };
        }

        private static List<ProcessingResult> EveryStatus()
        {
            return new List<ProcessingResult>
            {
                Result(1, ImageOutputStatus.Ok),
                Result(2, ImageOutputStatus.Failed),
                Result(3, ImageOutputStatus.FailedScale, 90),
                Result(4, ImageOutputStatus.FailedInputData),
                Result(5, ImageOutputStatus.FailedPointNotDetected),
                Result(6, ImageOutputStatus.FailedMissingPigWeight),
                Result(7, ImageOutputStatus.FailedMissingPigId)
            };
        }

        /// <summary>
        /// The rows show which fields each status keeps. Failed and FailedInputData keep only the
        /// pig number. FailedScale keeps the weight. FailedPointNotDetected keeps everything.
        /// Missing weight and missing id drop the weight but keep the thicknesses. The message is
        /// always last.
        /// </summary>
        private const string FaultedRows =
            "2;;;;;m2\r\n" +
            "3;90;;;;m3\r\n" +
            "4;;;;;m4\r\n" +
            "5;100;5.00;12.00;10.00;m5\r\n" +
            "6;;5.00;12.00;10.00;m6\r\n" +
            "7;;5.00;12.00;10.00;m7\r\n";

        [Fact]
        public void EachStatusWritesItsRowAndFaultyRowsGoToTheFaultedFile()
        {
            string main = Path.Combine(dir, "results.csv");
            string faulted = Path.Combine(dir, "faulted.csv");

            // Given a faulted path, only the Ok row stays in the main file.
            Assert.True(new CSVHandler().StoreResults(EveryStatus(), main, faulted));

            Assert.Equal("1;100;5.00;12.00;10.00\r\n", File.ReadAllText(main));
            Assert.Equal(FaultedRows, File.ReadAllText(faulted));
        }

        [Fact]
        public void WithoutAFaultedFileEveryRowGoesToTheMainFileAndReadsBack()
        {
            string main = Path.Combine(dir, "results.csv");

            Assert.True(new CSVHandler().StoreResults(EveryStatus(), main));
            // Without a faulted path, all rows go to the main file in list order.
            Assert.Equal("1;100;5.00;12.00;10.00\r\n" + FaultedRows, File.ReadAllText(main));

            // A row is appended whose weight field is not a number, to check how reading copes
            // with it.
            File.AppendAllText(main, "8;x;1;2;3\r\n");
            List<ProcessingResult> read = new CSVHandler().GetResults(new FileInfo(main));

            Assert.Equal(Enumerable.Range(1, 8), read.Select(x => x.PigNumber));
            // On reading, a weight field that is empty or not a number comes back as 0.
            Assert.Equal(new[] { 100, 0, 90, 0, 100, 0, 0, 0 }, read.Select(x => x.Weight));
            // The Ok row has no message field, so Message stays null. Row 8 has a number in that
            // position instead, so it gets a fixed message.
            Assert.Null(read[0].Message);
            Assert.Equal("m2", read[1].Message);
            Assert.Equal("Chyba: zpracovaný výsledek neexistuje.", read[7].Message);
        }

        [Fact]
        public void FailedWritesAndUnknownStatusesAreReported()
        {
            string missingFolder = Path.Combine(dir, "missing", "results.csv");
            // A target folder that does not exist makes StoreResults return false instead of
            // throwing.
            Assert.False(new CSVHandler().StoreResults(EveryStatus(), missingFolder));

            string main = Path.Combine(dir, "results.csv");
            var unknown = new List<ProcessingResult> { Result(1, ImageOutputStatus.Ok), Result(2, (ImageOutputStatus)9) };
            // An out-of-range status value throws NotImplementedException, and no main file is
            // left behind.
            Assert.Throws<NotImplementedException>(() => new CSVHandler().StoreResults(unknown, main));
            Assert.False(File.Exists(main));
        }
    }
}
