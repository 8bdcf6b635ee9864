/*
 * Three kinds of teller: cashier, integrated paying cashier and mobile teller, each with a
 * Description label.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum TellerType
    {
        [Description("Cashier")]
        Cashier = 1,

        [Description("Integrated Paying Cashier")]
        IntegratedPayingCashier = 2,

        [Description("Mobile Teller")]
        MobileTeller = 3
    }
}
