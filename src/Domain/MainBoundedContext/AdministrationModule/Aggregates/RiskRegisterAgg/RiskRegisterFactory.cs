/*
 * Creates a RiskRegister from its fields and generates its identity. The three ratings are stored
 * as given. Severity is not derived from frequency and impact here, and no field is validated.
 */
using System;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.RiskRegisterAgg
{
    public static class RiskRegisterFactory
    {
        public static RiskRegister CreateRiskRegister(string description, string owner, string mitigation, string remarks, DateTime occurrenceDate, int frequency, int impact, int severity)
        {
            var riskRegister = new RiskRegister
            {
                Description = description,
                Owner = owner,
                Mitigation = mitigation,
                Remarks = remarks,
                OccurrenceDate = occurrenceDate,
                Frequency = frequency,
                Impact = impact,
                Severity = severity,
            };

            riskRegister.GenerateNewIdentity();

            return riskRegister;
        }
    }
}
