/*
 * Defines the built-in system modules as an enum whose numeric values are the module codes. Each
 * member also carries a Description attribute holding its display name. Numbering starts at 1, so
 * default(ModuleCode), which is zero, matches no named member.
 */
using System.ComponentModel;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.SystemModuleAgg
{
    /// <summary>
    /// The built-in modules of the system; each member's value is the module's code.
    /// </summary>
    public enum ModuleCode
    {
        /// <summary>
        /// The spaced form of each name lives only in the attribute text; for example, FrontOffice
        /// has the text "Front Office".
        /// </summary>
        [Description("Administration")]
        Administration = 1,
        [Description("Registry")]
        Registry = 2,
        [Description("Accounts")]
        Accounts = 3,
        [Description("Front Office")]
        FrontOffice = 4,
        [Description("Back Office")]
        BackOffice = 5,
        [Description("Alternate Channels")]
        AlternateChannels = 6,
        [Description("Messaging")]
        Messaging = 7,
        [Description("Control")]
        Control = 8,
        [Description("Human Resources")]
        HumanResources = 9,
        [Description("Bancassurance")]
        Bancassurance = 10,
        [Description("Morgue")]
        Morgue = 11,
        [Description("Third Party")]
        ThirdParty = 12,
        [Description("Vehicle Fleet")]
        VehicleFleet = 13,
    }
}
