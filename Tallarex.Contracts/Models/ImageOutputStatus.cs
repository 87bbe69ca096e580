namespace Tallarex.Contracts.Models
{
    /// <summary>
    /// Status of one image or of a whole result. The order matters: the view models show
    /// thicknesses only above ManualInput and export needs a status above 0. The upper-case
    /// names, used by the CSV writer, and the view-model names are aliases of the same values.
    /// </summary>
    public enum ImageOutputStatus
    {
        Failed = -3,
        FailedInputData = -2,
        FailedScale = -1,
        FailedMissingPigId = 0,
        FailedMissingPigWeight = 1,
        FailedPointNotDetected = 2,
        Ok = 3,

        ERROR_RECOGNITION = Failed,
        ERROR_NO_COLOR = FailedInputData,
        ERROR_RESOLUTION = FailedScale,
        ERROR_MANUAL = FailedMissingPigId,
        ERROR_NO_WEIGHT = FailedMissingPigWeight,
        OK = FailedPointNotDetected,
        OK_REVIEW = Ok,

        ManualInput = FailedMissingPigId,
        InvalidWeight = FailedMissingPigWeight,
        CSVFileDoesNotContainRowForPigNumber = FailedMissingPigWeight,
        Success = Ok
    }
}
