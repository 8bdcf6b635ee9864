/*
 * States of one entry in a pay-to-FOSA event: Initiated (1), Posted (2) or Rejected (3).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum PayToFosaEventEntryStatus
    {
        [Description("Initiated")]
        Initiated = 1,

        [Description("Posted")]
        Posted = 2,

        [Description("Rejected")]
        Rejected = 3
    }
}
