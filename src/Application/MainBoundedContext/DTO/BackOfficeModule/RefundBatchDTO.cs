/*
 * Carries a refund batch plus read-only display text derived from its fields. ValidateAll checks
 * Reference and Month.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class RefundBatchDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int BatchNumber { get; set; }

        public string PaddedBatchNumber
        {
            // Pads to seven digits, so BatchNumber 42 gives "0000042"; a number of seven or more
            // digits comes back unchanged.
            get { return string.Format("{0}", BatchNumber).PadLeft(7, '0'); }
        }

        public Guid BranchId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public DateTime PostingPeriodDurationEndDate { get; set; }

        [Required]
        public string Reference { get; set; }

        /// <summary>
        /// The default 0 falls outside 1 to 12, so ValidateAll reports an unset month.
        /// </summary>
        [Range(1, 12)]
        public int Month { get; set; }

        public string MonthDescription
        {
            // Month 3 gives "March" from the invariant culture, and any value outside 1 to 12
            // gives an empty string instead of throwing.
            get { return Month >= 1 && Month <= 12 ? CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(Month) : string.Empty; }
        }

        public DateTime? ValueDate { get; set; }

        public int Priority { get; set; }

        public int Status { get; set; }

        public string StatusDescription
        {
            // Casts Status to BatchStatus and returns EnumHelper's description of that member.
            get { return EnumHelper.GetDescription((BatchStatus)Status); }
        }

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
