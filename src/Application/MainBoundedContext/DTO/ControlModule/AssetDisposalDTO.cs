/*
 * Holds a request to dispose of an asset, with the asset's purchase price and account ids, the
 * disposal price, and separate audit and authorization remarks, names and dates. Both of those
 * dates are nullable, so either may be absent. Condition is stored as a raw byte, and
 * ConditionDescription turns it into a readable name.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class AssetDisposalDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid AssetId { get; set; }

        public string AssetTagNumber { get; set; }

        public decimal AssetPurchasePrice { get; set; }

        public Guid? AssetChartOfAccountId { get; set; }

        public Guid? AssetAccumulatedDepreciationAccountId { get; set; }

        public Guid? AssetDepreciationExpenseAccountId { get; set; }

        public Guid? AssetGainLossAccountId { get; set; }

        public Guid BranchId { get; set; }

        public string Reason { get; set; }

        public byte Condition { get; set; }

        public byte RecordStatus { get; set; }

        public decimal DisposalPrice { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        public DateTime? AuditedDate { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Casts the byte to AssetCondition and returns the member name. A byte with no matching
        /// member yields its digits (e.g. 7 gives "7"), and nothing throws.
        /// </summary>
        public string ConditionDescription
        {
            get { return ((AssetCondition)Condition).ToString(); }
        }
    }
}
