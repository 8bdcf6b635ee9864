/*
 * Describes a payroll number type: its description, default and lock flags, and a customer account
 * type given as a product code plus a target product. The target product's id, code, description,
 * default and refundable flags, loan product section, and two chart of account entries (main and
 * interest receivable) are flattened into prefixed properties.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class PayrollNumberTypeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The product code and loan product section are ints whose code meanings are not defined
        /// here.
        /// </summary>
        public int CustomerAccountTypeProductCode { get; set; }

        public Guid CustomerAccountTypeTargetProductId { get; set; }

        public int CustomerAccountTypeTargetProductCode { get; set; }

        public Guid CustomerAccountTypeTargetProductChartOfAccountId { get; set; }

        public int CustomerAccountTypeTargetProductChartOfAccountCode { get; set; }

        public string CustomerAccountTypeTargetProductChartOfAccountName { get; set; }

        public Guid CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId { get; set; }

        public int CustomerAccountTypeTargetProductInterestReceivableChartOfAccountCode { get; set; }

        public string CustomerAccountTypeTargetProductInterestReceivableChartOfAccountName { get; set; }

        public string CustomerAccountTypeTargetProductDescription { get; set; }

        public bool CustomerAccountTypeTargetProductIsDefault { get; set; }

        public bool CustomerAccountTypeTargetProductIsRefundable { get; set; }

        public int CustomerAccountTypeTargetProductLoanProductSection { get; set; }

        /// <summary>
        /// IsDefault belongs to the payroll number type itself and is separate from
        /// CustomerAccountTypeTargetProductIsDefault.
        /// </summary>
        public bool IsDefault { get; set; }

        public bool IsLocked { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
