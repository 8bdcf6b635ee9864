/*
 * Holds one month of an account's repayment history under a credit information query entry, linked
 * by CreditInformationQueryEntryId; Month and LastPaymentDate are nullable.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class CreditInformationQueryEntryAccountHistoryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CreditInformationQueryEntryId { get; set; }

        public byte AccountStatus { get; set; }

        public int DaysInArrears { get; set; }

        public decimal LastPaymentAmount { get; set; }

        public DateTime? LastPaymentDate { get; set; }

        public DateTime? Month { get; set; }

        public decimal OverdueBalance { get; set; }
    }
}
