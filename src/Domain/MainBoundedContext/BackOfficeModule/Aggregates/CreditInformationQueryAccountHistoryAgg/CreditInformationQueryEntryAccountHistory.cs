/*
 * Holds one account-history row, tied to its parent query entry through
 * CreditInformationQueryEntryId, with a nullable Month and last-payment date. Its identity comes
 * from the Entity base, and the factory in this folder builds it.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryAccountHistoryAgg
{
    public class CreditInformationQueryEntryAccountHistory : Entity
    {
        public Guid CreditInformationQueryEntryId { get; set; }

        public byte AccountStatus { get; set; }

        public int DaysInArrears { get; set; }

        public decimal LastPaymentAmount { get; set; }

        public DateTime? LastPaymentDate { get; set; }

        public DateTime? Month { get; set; }

        public decimal OverdueBalance { get; set; }
    }
}
