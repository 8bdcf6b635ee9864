/*
 * Creates an insurance company from a description and gives it a new identity before returning it.
 */
namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceCompanyAgg
{
    public static class InsuranceCompanyFactory
    {
        public static InsuranceCompany CreateInsuranceCompany(string description)
        {
            var insuranceCompany = new InsuranceCompany { Description = description };

            insuranceCompany.GenerateNewIdentity();

            return insuranceCompany;
        }
    }
}
