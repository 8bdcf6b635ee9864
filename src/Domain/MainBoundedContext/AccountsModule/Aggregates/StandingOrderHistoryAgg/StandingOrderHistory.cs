using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.StandingOrderHistoryAgg
{
    /// <summary>
    /// One execution of a standing order: what it moved and the transaction it came from.
    /// </summary>
    public class StandingOrderHistory : Entity
    {
        public Guid StandingOrderId { get; set; }

        public Guid BenefactorCustomerAccountId { get; set; }

        public Guid BeneficiaryCustomerAccountId { get; set; }

        public Guid? TransactionOriginIdentifier { get; set; }

        public decimal Principal { get; set; }

        public decimal Interest { get; set; }

        public string Remarks { get; set; }

        public bool Disregard { get; set; }

        public string DisregardedBy { get; set; }

        public DateTime? DisregardedDate { get; set; }
    }
}
