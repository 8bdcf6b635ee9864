/*
 * Builds a MembershipClassDebitType that pairs a membership class id with a debit type id, and
 * assigns its identity; the DebitType navigation is left unset.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassDebitTypeAgg
{
    public static class MembershipClassDebitTypeFactory
    {
        public static MembershipClassDebitType CreateMembershipClassDebitType(Guid membershipClassId, Guid debitTypeId)
        {
            var membershipClassDebitType = new MembershipClassDebitType { MembershipClassId = membershipClassId, DebitTypeId = debitTypeId };

            membershipClassDebitType.GenerateNewIdentity();

            return membershipClassDebitType;
        }
    }
}
