/*
 * End-to-end tests of a batch run. Each test builds pig folders of generated PNG pairs under a
 * fresh temporary root. It then calls Process on the facade, either resolved from the global
 * container after the program's own registrations or constructed directly. Finally it checks the
 * returned results, the CSV files written and where each pig folder ends up. Dispose removes the
 * root after every test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Tallarex.BusinessLayer;
using Tallarex.Contracts.Interfaces;
using Tallarex.Contracts.Models;
using Tallarex.Contracts.Utils;
using Tallarex.PresentationLayer.Assets.Validation;
using Xunit;

// The parts are joined through the one global IocFactory.Container.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tallarex.Tests
{
    public class BatchTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "batch-" + Guid.NewGuid().ToString("N"));

        public BatchTests()
        {
            // StringHelper formats with the current culture, so the invariant culture is needed to
            // make the expected CSV text read "5.00" rather than a culture-specific decimal
            // separator.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // The registrations Program.Main makes before a batch run.
            typeof(IntegerValidationRule).Assembly.GetType("Tallarex.PresentationLayer.Program")
                .GetMethod("Initialize", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        public void Dispose()
        {
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        /// <summary>
        /// Id, weight and point 3 are left out when null, so a test can build an image that lacks
        /// any of them. Points are passed as "x,y,n" text.
        /// </summary>
        private static Dictionary<string, string> Texts(string id, string weight, string p1, string p2, string p3 = null)
        {
            var texts = new Dictionary<string, string> { { "p1", p1 }, { "p2", p2 } };
            if (id != null) texts["id"] = id;
            if (weight != null) texts["weight"] = weight;
            if (p3 != null) texts["p3"] = p3;
            return texts;
        }

        private void Pair(string pig, string id, string weight)
        {
            // Fat 1 is 5 (from 10,10 to 13,14), fat 2 is 10, muscle is 12 (image 1, 13,14 to 13,26).
            TestPng.Write(Path.Combine(root, pig, "OB1", "abc_1.png"), 6, 4, Texts(id, weight, "10,10,90", "13,14,95", "13,26,80"));
            // Image 2 also carries a point 3, but muscle thickness comes from image 1 because
            // image 1 has one.
            TestPng.Write(Path.Combine(root, pig, "OB1", "abc_2.png"), 6, 4, Texts(id, weight, "0,0,90", "6,8,90", "1,1,30"));
        }

        [Fact]
        public void BatchRunWritesGoodPigsAndMovesFailedOnesToToCheck()
        {
            // 57abc is fully valid. 58abc's id 99 differs from its folder number. 59abc has no
            // weight. 60abc has only an image 1, so it forms no pair and yields no result.
            Pair("57abc", "57", "100");
            Pair("58abc", "99", "100");
            Pair("59abc", "59", null);
            TestPng.Write(Path.Combine(root, "60abc", "OB1", "abc_1.png"), 6, 4, Texts("60", "100", "1,1,90", "2,2,90"));

            List<ProcessingResult> results = IocFactory.Container.Resolve<IBusinessFacade>().Process(root, "results");

            // Results come back sorted by pig number. The 58abc pair is reported as 99, the number
            // read from the image.
            Assert.Equal(new[] { 57, 59, 99 }, results.Select(x => x.PigNumber));
            Assert.Equal(new[] { ImageOutputStatus.Ok, ImageOutputStatus.FailedMissingPigWeight, ImageOutputStatus.FailedPointNotDetected }, results.Select(x => x.Status).ToArray());
            // Only the Ok pig is written to the main file: pig, weight, two fat thicknesses and
            // muscle thickness, separated by semicolons with two decimals.
            Assert.Equal("57;100;5.00;10.00;12.00\r\n", File.ReadAllText(Path.Combine(root, "results.csv")));

            // Folders of failed pigs are moved into ToCheck. 60abc produced no result, so it stays
            // in the root.
            Assert.Equal(new[] { "57abc", "60abc", "ToCheck" }, Directory.GetDirectories(root).Select(Path.GetFileName).OrderBy(x => x));
            Assert.Equal(new[] { "58abc", "59abc" }, Directory.GetDirectories(Path.Combine(root, "ToCheck")).Select(Path.GetFileName).OrderBy(x => x));
            Assert.True(File.Exists(Path.Combine(root, "ToCheck", "58abc", "OB1", "abc_2.png")));

            Assert.Contains("abc_1.png", results[1].Message);
            Assert.Contains("{ 99 }", results[2].Message);
            Assert.Contains("{ 58 }", results[2].Message);
            // In the faulted file, a missing weight leaves that field empty, and the message
            // follows as a sixth field.
            Assert.Equal(
                "59;;5.00;10.00;12.00;" + results[1].Message + "\r\n" +
                "99;100;5.00;10.00;12.00;" + results[2].Message + "\r\n",
                File.ReadAllText(Path.Combine(root, "ToCheck", "results_faulted.csv")));
        }

        [Fact]
        public void PairsTheStandInCannotReadOrThatDifferInSizeFail()
        {
            Pair("57abc", "57", "100");
            File.WriteAllText(Path.Combine(root, "57abc", "OB1", "abc_2.png"), "not a png");
            TestPng.Write(Path.Combine(root, "58abc", "OB1", "abc_1.png"), 6, 4, Texts("58", "100", "1,1,90", "2,2,90"));
            TestPng.Write(Path.Combine(root, "58abc", "OB1", "abc_2.png"), 8, 4, Texts("58", "100", "1,1,90", "2,2,90"));

            List<ProcessingResult> results = IocFactory.Container.Resolve<IBusinessFacade>().Process(root, "results");

            // The unreadable second image gives Failed. Images of different sizes give
            // FailedInputData. Since no pair is Ok, no main results file is created, and both rows
            // go to the faulted file.
            Assert.Equal(new[] { ImageOutputStatus.Failed, ImageOutputStatus.FailedInputData }, results.Select(x => x.Status).ToArray());
            Assert.Equal(new[] { 57, 58 }, results.Select(x => x.PigNumber));
            Assert.False(File.Exists(Path.Combine(root, "results.csv")));
            Assert.Equal(2, File.ReadAllLines(Path.Combine(root, "ToCheck", "results_faulted.csv")).Length);
        }

        [Fact]
        public void AMissingFolderOrAFailedMoveGivesNull()
        {
            // The root has not been created yet, so Process returns null.
            Assert.Null(new BusinessFacade().Process(root, "results"));

            // A file named ToCheck keeps the failed pig's folder from being moved there.
            Pair("58abc", "99", "100");
            // A plain file already occupies the ToCheck path, so the move cannot succeed, and
            // Process returns null.
            File.WriteAllText(Path.Combine(root, "ToCheck"), "");
            Assert.Null(new BusinessFacade().Process(root, "results"));
        }
    }
}
