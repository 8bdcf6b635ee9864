/*
 * Membership of a customer in a micro-credit group, held by both ids, with a loan cycle number and
 * remarks.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MicroCreditModule.Aggregates.MicroCreditGroupMemberAgg
{
    public class MicroCreditGroupMember : Entity
    {
        public Guid MicroCreditGroupId { get; set; }

        public Guid CustomerId { get; set; }

        public int LoanCycle { get; set; }

        public string Remarks { get; set; }
    }
}
