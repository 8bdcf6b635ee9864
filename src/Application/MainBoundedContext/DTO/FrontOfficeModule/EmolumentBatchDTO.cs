/*
 * Carries an emolument batch with flattened fields of its emolument type and its approval remarks,
 * plus a computed batch number.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class EmolumentBatchDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int SequentialId { get; set; }

        /// <summary>
        /// Get-only, so the CanWrite filter in AddMap leaves it out as a destination. D5 pads to
        /// five digits: 7 gives 00007, 123456 stays 123456, and -7 gives -00007.
        /// </summary>
        public string PaddedBatchNumber
        {
            get { return SequentialId.ToString("D5"); }
        }

        public Guid EmolumentTypeId { get; set; }

        public string EmolumentTypeDescription { get; set; }

        public decimal EmolumentTypeAmount { get; set; }

        public bool EmolumentTypeAutowire { get; set; }

        public int EmolumentTypeTransactionOwnership { get; set; }

        public Guid BranchId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public string Reference { get; set; }

        public int Priority { get; set; }

        public int Status { get; set; }

        public string AuditRemarks { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
