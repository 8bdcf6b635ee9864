/*
 * Creates an unlocked Role with the given description and a newly generated identity.
 */
namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.RoleAgg
{
    public static class RoleFactory
    {
        public static Role CreateRole(string description)
        {
            var role = new Role { Description = description };

            role.GenerateNewIdentity();

            return role;
        }
    }
}
