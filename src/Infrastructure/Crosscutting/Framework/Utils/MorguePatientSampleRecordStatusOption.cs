using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// How a sample taken from a patient is closed: a body fluid sample is returned as collected, a blood sample
    /// for the relatives' testing is disposed of.
    /// </summary>
    public enum MorguePatientSampleRecordStatusOption
    {
        [Description("Body Fluid Sample Returned")]
        TAKEN_BODY_FLUID_SAMPLE_AS_COLLECTED = 1,

        [Description("Blood Sample Disposed Of")]
        TAKEN_BLOOD_SAMPLE_FOR_RELATIVES_TESTING = 2
    }
}
