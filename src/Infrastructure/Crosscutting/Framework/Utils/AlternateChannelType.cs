/*
 * Alternate channels, numbered 1 to 12. No member is zero, so an unset field matches none of them.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AlternateChannelType
    {
        [Description("Mobile Banking")]
        MobileBankingChannel = 1,

        [Description("E-Statement")]
        EstatementChannel = 2,

        /// <summary>
        /// From SPARROW on, each Description repeats its member name exactly, unlike the two
        /// members above.
        /// </summary>
        [Description("SPARROW")]
        SPARROW = 3,

        [Description("POSTILIONST")]
        POSTILIONST = 4,

        [Description("POSTILIONKE")]
        POSTILIONKE = 5,

        [Description("POSTILIONFIN")]
        POSTILIONFIN = 6,

        [Description("POSTILIONPIC")]
        POSTILIONPIC = 7,

        [Description("POSTILIONPRI")]
        POSTILIONPRI = 8,

        [Description("EQUITELKE")]
        EQUITELKE = 9,

        [Description("EQUITEUG")]
        EQUITEUG = 10,

        [Description("ABSASS")]
        ABSASS = 11,

        [Description("IST")]
        IST = 12
    }
}
