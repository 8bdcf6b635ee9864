/*
 * One apportioned part of a bank-to-bank request, aimed at a customer account or a chart of
 * account. It carries its component, amount, optional loan repayment mode and status, plus the
 * parent request's payment amount.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class BankToBankRequestEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BankToBankRequestId { get; set; }

        public decimal BankToBankRequestPaymentAmount { get; set; }

        /// <summary>
        /// Both targets are nullable Guids, so an entry can hold either one, with ApportionTo
        /// recording which.
        /// </summary>
        public Guid? CustomerAccountId { get; set; }

        public Guid? ChartOfAccountId { get; set; }

        public Guid? LoanRepaymentModeId { get; set; }

        public string LoanRepaymentModeDescription { get; set; }

        public int ApportionTo { get; set; }

        public int ApportionedComponent { get; set; }

        public decimal ApportionedAmount { get; set; }

        public string Remarks { get; set; }

        public int Status { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
