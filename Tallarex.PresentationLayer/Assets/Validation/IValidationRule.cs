namespace Tallarex.PresentationLayer.Assets.Validation
{
    /// <summary>
    /// Represents one rule used for validation.
    /// </summary>
    public interface IValidationRule
    {
        /// <summary>
        /// Returns default error message that is used when this rule fails to validate.
        /// </summary>
        string DefaultMessage { get; }

        /// <summary>
        /// Indicates whether this rule is valid. Value is set after each rule application.
        /// </summary>
        bool IsValid { get; }
    }
}
