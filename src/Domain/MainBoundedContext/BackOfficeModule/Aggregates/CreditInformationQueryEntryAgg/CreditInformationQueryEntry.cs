/*
 * Holds one account line from a credit-information query result, linked to its query by
 * CreditInformationQueryId; account-history rows in turn link to this entry's identity. Dates are
 * nullable, but amounts and day counts are not, so a missing value can only be stored as zero.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryEntryAgg
{
    public class CreditInformationQueryEntry : Entity
    {
        public Guid CreditInformationQueryId { get; set; }

        public string AccountNumber { get; set; }

        public string AccountStatusName { get; set; }

        public string CurrencyCode { get; set; }

        public decimal CurrentBalance { get; set; }

        public DateTime? DateOpened { get; set; }

        public int DaysInArrears { get; set; }

        public string DelinquencyCode { get; set; }

        public bool IsYourAccount { get; set; }

        public decimal LastPaymentAmount { get; set; }

        public DateTime? LastPaymentDate { get; set; }

        public DateTime? LoadedAt { get; set; }

        public decimal OriginalAmount { get; set; }

        public decimal OverdueBalance { get; set; }

        public DateTime? OverdueDate { get; set; }

        public string ProductTypeId { get; set; }

        /// <summary>
        /// This is stored separately from DaysInArrears, and nothing here keeps it at or above that
        /// value.
        /// </summary>
        public int HighestDaysInArrears { get; set; }

        public string ProductTypeName { get; set; }
    }
}
