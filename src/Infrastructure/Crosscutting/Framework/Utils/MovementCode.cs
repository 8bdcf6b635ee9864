/*
 * Which balance a movement affects: the product (1), interest (2) or penalty (3) balance.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum MovementCode
    {
        [Description("Product Balance")]
        ProductBalance = 1,

        [Description("Interest Balance")]
        InterestBalance = 2,

        [Description("Penalty Balance")]
        PenaltyBalance = 3
    }
}
