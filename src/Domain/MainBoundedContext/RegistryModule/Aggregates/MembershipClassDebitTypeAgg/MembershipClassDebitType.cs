/*
 * Links a membership class to a debit type by their ids, with a navigation to the debit type only.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.DebitTypeAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassDebitTypeAgg
{
    public class MembershipClassDebitType : Entity
    {
        public Guid MembershipClassId { get; set; }

        public Guid DebitTypeId { get; set; }

        public virtual DebitType DebitType { get; set; }
    }
}
