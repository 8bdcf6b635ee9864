using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// Who a message or survey group reaches: the users of a role (user group), the customers of an employer
    /// (region), or customers named one by one.
    /// </summary>
    public enum MessageTarget
    {
        [Description("Role")]
        Role = 1,

        [Description("Region")]
        Region = 2,

        [Description("Person")]
        Person = 3,

        UserGroup = Role,

        Employer = Region,

        Individual = Person
    }
}
