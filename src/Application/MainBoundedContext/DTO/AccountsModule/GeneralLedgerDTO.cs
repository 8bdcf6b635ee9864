/*
 * Carries a general ledger batch header: branch, posting period, ledger number, total value,
 * status, and the remarks, users and dates of its audit and authorization steps.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class GeneralLedgerDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BranchId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public int LedgerNumber { get; set; }

        /// <summary>
        /// Formats LedgerNumber as text left-padded with zeros to seven characters, so 42 gives
        /// "0000042"; a number already seven or more digits long is returned unchanged, since
        /// PadLeft never truncates.
        /// </summary>
        public string PaddedLedgerNumber
        {
            get { return string.Format("{0}", LedgerNumber).PadLeft(7, '0'); }
        }

        public decimal TotalValue { get; set; }

        public string Remarks { get; set; }

        public int Status { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        public DateTime? AuditedDate { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
