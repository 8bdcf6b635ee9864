using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// The document management system whose links the records carry.
    /// </summary>
    public enum EdmsServiceProvider
    {
        [Description("Case360")]
        Case360 = 1,

        [Description("enVision")]
        EnVision = 2,

        [Description("Alfresco")]
        Alfresco = 3,

        [Description("Coseke")]
        Coseke = 4,

        [Description("SharePoint")]
        SharePoint = 5
    }
}
