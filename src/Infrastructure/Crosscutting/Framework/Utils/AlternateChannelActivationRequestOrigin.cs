/*
 * Where an alternate channel activation request comes from: a branch, bank to mobile or mobile to
 * bank, with Branch as zero.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AlternateChannelActivationRequestOrigin
    {
        [Description("Branch")]
        Branch = 0,

        [Description("Bank To Mobile")]
        BankToMobile = 1,

        [Description("Mobile To Bank")]
        MobileToBank = 2
    }
}
