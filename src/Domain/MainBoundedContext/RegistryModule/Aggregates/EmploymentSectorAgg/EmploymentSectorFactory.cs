/*
 * Creates an EmploymentSector from a description and median income and gives it a new identity;
 * the sector starts unlocked.
 */
namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EmploymentSectorAgg
{
    public static class EmploymentSectorFactory
    {
        public static EmploymentSector CreateEmploymentSector(string description, decimal medianIncome)
        {
            var employmentSector = new EmploymentSector { Description = description, MedianIncome = medianIncome };

            employmentSector.GenerateNewIdentity();

            return employmentSector;
        }
    }
}
