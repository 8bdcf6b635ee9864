/*
 * Builds a SystemModule from a code and a description, then gives it a fresh identity before
 * returning it; IsLocked starts false.
 */
namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.SystemModuleAgg
{
    public static class SystemModuleFactory
    {
        public static SystemModule CreateSystemModule(int code, string description)
        {
            var systemModule = new SystemModule
            {
                Code = code,
                Description = description,
            };

            systemModule.GenerateNewIdentity();

            return systemModule;
        }
    }
}
