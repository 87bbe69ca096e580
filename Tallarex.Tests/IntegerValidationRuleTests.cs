/*
 * Tests IntegerValidationRule messages for non-numbers, exclusive and inclusive bounds, and an
 * empty input that is allowed. They also test ValidationBase on a small model: change tracking
 * from a recorded valid state, and per-property rule messages read through the indexer.
 */
using Tallarex.PresentationLayer.Assets.Validation;
using Xunit;

namespace Tallarex.Tests
{
    public class IntegerValidationRuleTests
    {
        // The weight rule of ProcessingResultViewModel.
        private static IntegerValidationRule Weight(object input)
        {
            // False here makes an empty input invalid. With true, as in the null case below, empty
            // passes.
            return new IntegerValidationRule(input, false).GreaterThanZero().LessThan(1000);
        }

        /// <summary>
        /// A lone minus and an empty string are not integers. 0 fails the lower bound and 1000
        /// fails the upper bound. 999 passes with an empty message.
        /// </summary>
        [Theory]
        [InlineData("-", "must be an integer number")]
        [InlineData("", "must be an integer number")]
        [InlineData("0", "must be greater than zero")]
        [InlineData("1000", "must be less than 1000")]
        [InlineData("999", "")]
        public void WeightMessages(string input, string message)
        {
            IntegerValidationRule rule = Weight(input);
            Assert.Equal(message, rule.DefaultMessage);
            // IsValid holds exactly when the message is empty.
            Assert.Equal(message == "", rule.IsValid);
        }

        [Fact]
        public void BoundsWithEqualAndAnEmptyInputThatMayBeEmpty()
        {
            // True as the second argument makes the bound inclusive, so 10 passes LessThan(10,
            // true) and the message says "or equal".
            Assert.Equal("must be less or equal than 10", new IntegerValidationRule("11").LessThan(10, true).DefaultMessage);
            Assert.True(new IntegerValidationRule("10").LessThan(10, true).IsValid);
            Assert.Equal("must be greater or equal than 5", new IntegerValidationRule("4").GreaterThan(5, true).DefaultMessage);
            Assert.Equal("must be greater than 5", new IntegerValidationRule("5").GreaterThan(5).DefaultMessage);
            Assert.True(new IntegerValidationRule(null, true).GreaterThanZero().IsValid);
        }

        // A view model with the kinds of property that ValidationBase tracks.
        private class Model : ValidationBase
        {
            public string Text { get; set; }
            public int Number { get; set; }
            public object Tag { get; set; }

            /// <summary>
            /// Records the current values of the three properties as the unchanged state that
            /// HasChanged compares against.
            /// </summary>
            public void Setup() { SetupDefaultValidState(() => Text, () => Number, () => Tag); }

            public bool HasChangedNow() { return HasChanged(); }

            public void UpdateNumberRule()
            {
                UpdateValidationRule(() => Number, x => new IntegerValidationRule(x).GreaterThanZero());
            }
        }

        [Fact]
        public void NullReferencesAndValueTypesAreTrackedAndValidated()
        {
            var model = new Model();
            model.Setup();
            // A null string is kept as empty.
            model.Text = "";
            // Replacing the initial null with an empty string is not seen as a change.
            Assert.False(model.HasChangedNow());
            model.Number = 5;
            Assert.True(model.HasChangedNow());

            model.UpdateNumberRule();
            // The indexer returns the message of the property's current rule. It is empty while 5
            // satisfies GreaterThanZero.
            Assert.Equal("", model["Number"]);
            model.Number = 0;
            Assert.Equal("must be greater than zero", model["Number"]);
        }
    }
}
