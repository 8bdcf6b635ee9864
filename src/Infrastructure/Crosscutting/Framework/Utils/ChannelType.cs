/*
 * Channel types numbered 1 to 3, each shown by GetDescription with spaces between its words.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ChannelType
    {
        [Description("Broker")]
        Broker = 1,

        [Description("Third Party Sales Personnel")]
        ThirdPartySalesPersonnel = 2,

        [Description("Other Third Party Channel")]
        OtherThirdPartyChannel = 3
    }
}
