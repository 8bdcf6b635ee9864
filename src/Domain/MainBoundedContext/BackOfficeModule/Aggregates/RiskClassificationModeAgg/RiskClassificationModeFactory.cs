/*
 * Builds a new RiskClassificationMode with a fresh identity, description and negligible balance.
 * TruncateDecimals, IsActive and IsLocked start false, so the mode is inactive until Activate is
 * called.
 */
namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RiskClassificationModeAgg
{
    public static class RiskClassificationModeFactory
    {
        public static RiskClassificationMode CreateRiskClassificationMode(string description, decimal negligibleBalance)
        {
            var riskClassificationMode = new RiskClassificationMode();

            riskClassificationMode.GenerateNewIdentity();

            riskClassificationMode.Description = description;

            riskClassificationMode.NegligibleBalance = negligibleBalance;

            return riskClassificationMode;
        }
    }
}
