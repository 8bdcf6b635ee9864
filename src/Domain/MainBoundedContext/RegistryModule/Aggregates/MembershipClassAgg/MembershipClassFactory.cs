/*
 * Builds a MembershipClass from its ids, description, threshold, customer type, notice period,
 * initial statement date, prefix and suffix, then assigns its identity.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassAgg
{
    public static class MembershipClassFactory
    {
        public static MembershipClass CreateMembershipClass(Guid? numberingSeriesId, Guid? principalInvestmentProductId, Guid? principalSavingsProductId, string description, double kycScoreThreshold, int customerType, int membershipTerminationNoticePeriod, DateTime? initialStatementDate, string prefix, string suffix)
        {
            // Code, every boolean flag and the lock state are not set here, so they keep their
            // defaults of 0 and false until changed later.
            var membershipClass = new MembershipClass
            {
                NumberingSeriesId = numberingSeriesId,
                PrincipalInvestmentProductId = principalInvestmentProductId,
                PrincipalSavingsProductId = principalSavingsProductId,
                Description = description,
                KYCScoreThreshold = kycScoreThreshold,
                CustomerType = customerType,
                MembershipTerminationNoticePeriod = membershipTerminationNoticePeriod,
                InitialStatementDate = initialStatementDate,
                Prefix = prefix,
                Suffix = suffix
            };

            membershipClass.GenerateNewIdentity();

            return membershipClass;
        }
    }
}
