/*
 * Creates a dividend code from its description alone and calls GenerateNewIdentity on it. Code is
 * left null.
 */
namespace Domain.MainBoundedContext.RegistryModule.Aggregates.DividendCodeAgg
{
    public static class DividendCodeFactory
    {
        public static DividendCode CreateDividendCode(string description)
        {
            var dividendCode = new DividendCode { Description = description };

            dividendCode.GenerateNewIdentity();

            return dividendCode;
        }
    }
}
