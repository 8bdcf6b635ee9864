/*
 * What raised a population register query: an alternate channel activation (1) or an enrollment
 * request (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum PopulationRegisterQueryOrigin
    {
        [Description("Alternate Channel Activation")]
        AlternateChannelActivation = 1,

        [Description("Enrollment Request")]
        EnrollmentRequest = 2
    }
}
