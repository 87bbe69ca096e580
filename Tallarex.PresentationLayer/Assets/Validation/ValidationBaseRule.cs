using Tallarex.Contracts.Utils;

namespace Tallarex.PresentationLayer.Assets.Validation
{
    /// <summary>
    /// ValidationBaseRule
    /// </summary>
    public abstract class ValidationBaseRule : IValidationRule
    {
        /// <summary>
        /// ValidationCondition
        /// </summary>
        public bool ValidationCondition { get; protected set; }

        /// <summary>
        /// IsValid
        /// </summary>
        public bool IsValid { get; protected set; }

        /// <summary>
        /// DefaultMessage
        /// </summary>
        public string DefaultMessage { get; protected set; }

        /// <summary>
        /// ValidatorBase
        /// </summary>
        /// <param name="input"></param>
        public ValidationBaseRule(object input)
        {
            // Defaults describe a passing rule; subclasses set the message when a check fails.
            IsValid = true;
            DefaultMessage = string.Empty;
            ValidationCondition = true;
        }
    }
}
