/*
 * Creates an insurance type from a description and generates its identity; the type starts
 * unlocked.
 */
namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceTypeAgg
{
    public static class InsuranceTypeFactory
    {
        public static InsuranceType CreateInsuranceType(string description)
        {
            var insuranceType = new InsuranceType { Description = description };

            insuranceType.GenerateNewIdentity();

            return insuranceType;
        }
    }
}
