/*
 * Carries one entry of an emolument batch, with the batch's priority and posting period and the
 * customer's mobile line in flattened form. Status, ExceptionMessage and the Autowire fields are
 * stored values; nothing here relates AutowireAmount to any batch or type amount.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class EmolumentBatchEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid EmolumentBatchId { get; set; }

        public int EmolumentBatchPriority { get; set; }

        public Guid EmolumentBatchPostingPeriodId { get; set; }

        public Guid CustomerAccountId { get; set; }

        public string CustomerAccountCustomerAddressMobileLine { get; set; }

        public string Beneficiary { get; set; }

        public string Reference { get; set; }

        public int Status { get; set; }

        public string ExceptionMessage { get; set; }

        public bool Autowire { get; set; }

        public decimal AutowireAmount { get; set; }

        public string AutowireAccountNumber { get; set; }

        public bool IsThirdPartyNotified { get; set; }
    }
}
