/*
 * Unit tests for the contract models and utilities. They cover thickness distances and their live
 * dependence on point coordinates, the choice of point 3 for muscle thickness, the Verified
 * threshold, sorting results by pig number, natural string order, and the container creating a new
 * instance on each Resolve.
 */
using System.Collections.Generic;
using System.Linq;
using Tallarex.Contracts.Models;
using Tallarex.Contracts.Utils;
using Xunit;

namespace Tallarex.Tests
{
    public class ContractsTests
    {
        private static RecognizedPoint P(double x, double y, int rate = 90)
        {
            return new RecognizedPoint(x, y, rate);
        }

        private static ImageOutput Image(RecognizedPoint p1, RecognizedPoint p2, RecognizedPoint p3)
        {
            return new ImageOutput(57, 100, "a.png", p1, p2, p3, ImageOutputStatus.Ok);
        }

        [Fact]
        public void ThicknessesComeFromThePointsAndFollowAMovedPoint()
        {
            RecognizedPoint moved = P(0, 0);
            var output = new RecognitionOutput(
                Image(moved, P(3, 4), P(3, 14)),
                Image(P(10, 10), P(10, 22), null));

            Assert.Equal(5, output.GetFatThickness1(), 6);
            Assert.Equal(12, output.GetFatThickness2(), 6);
            Assert.Equal(10, output.GetMuscleThickness(), 6);

            // The first point moves from (0,0) to (-3,4). Its distance to (3,4) becomes 6, which
            // shows the thickness is recomputed from the current point.
            moved.Y = 4;
            moved.X = -3;
            Assert.Equal(6, output.GetFatThickness1(), 6);
        }

        [Fact]
        public void MuscleThicknessTakesThePoint3OfImage1FirstThenImage2ElseZero()
        {
            // When both images have a point 3, image 1 wins: 10 to 30 gives 20. When only image 2
            // has one, 10 to 15 gives 5.
            var both = new RecognitionOutput(Image(P(0, 0), P(0, 10), P(0, 30)), Image(P(0, 0), P(0, 10), P(0, 15)));
            var second = new RecognitionOutput(Image(P(0, 0), P(0, 10), null), Image(P(0, 0), P(0, 10), P(0, 15)));
            var neither = new RecognitionOutput(Image(P(0, 0), P(0, 10), null), Image(P(0, 0), P(0, 10), null));

            Assert.Equal(20, both.GetMuscleThickness(), 6);
            Assert.Equal(5, second.GetMuscleThickness(), 6);
            Assert.Equal(0, neither.GetMuscleThickness());
        }

        [Fact]
        public void VerifiedNeedsEveryPresentPointAboveFifty()
        {
            // A rate of 51 passes and 50 fails. A low-rate point 3 also fails the image.
            Assert.True(Image(P(0, 0, 51), P(0, 1, 99), null).Verified);
            Assert.False(Image(P(0, 0, 50), P(0, 1, 99), null).Verified);
            Assert.False(Image(P(0, 0, 90), P(0, 1, 99), P(0, 2, 20)).Verified);
        }

        [Fact]
        public void ResultsSortByPigNumber()
        {
            var results = new List<ProcessingResult>
            {
                new ProcessingResult { PigNumber = 12 },
                new ProcessingResult { PigNumber = -1 },
                new ProcessingResult { PigNumber = 3 }
            };
            // Sort uses CompareTo, so the negative pig number comes first.
            results.Sort();
            Assert.Equal(new[] { -1, 3, 12 }, results.Select(x => x.PigNumber));
        }

        [Fact]
        public void NaturalOrderComparesDigitRunsAsNumbers()
        {
            var names = new List<string> { "pig10", "pig2", "Pig1b", "pig1a", "pig02x", "a" };
            names.Sort(new NaturalComparer<string>(x => x));
            // pig1a precedes Pig1b because case is ignored and "a" is less than "b". pig2 precedes
            // pig02x because the numbers are equal and pig2 ends first. pig10 is last because its
            // two-digit number is larger.
            Assert.Equal(new[] { "a", "pig1a", "Pig1b", "pig2", "pig02x", "pig10" }, names);
        }

        [Fact]
        public void ResolveCallsTheFactoryEachTime()
        {
            var container = new IocContainer();
            container.Register<List<int>>(c => new List<int>());
            // The factory runs on every Resolve, so the two lists are different instances.
            Assert.NotSame(container.Resolve<List<int>>(), container.Resolve<List<int>>());
        }
    }
}
