namespace Tallarex.Contracts.Models
{
    /// <summary>
    /// Status of one image or of a whole result. The order matters: the view models show
    /// thicknesses only above FailedMissingPigId and export needs a status above 0.
    /// </summary>
    public enum ImageOutputStatus
    {
        Failed = -3,
        FailedInputData = -2,
        FailedScale = -1,
        FailedMissingPigId = 0,
        FailedMissingPigWeight = 1,
        FailedPointNotDetected = 2,
        Ok = 3
    }
}
