/*
 * Carries an in-house cheque with its debit account in flattened form and optional links to a
 * banker's cheque leaf, a customer account, a closure request and a disbursement queue entry.
 * Those four ids are nullable, so any of them may be absent. Funding is a plain int whose values
 * are not defined here, and Amount and Tariffs are separate stored figures.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class InHouseChequeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BranchId { get; set; }

        public Guid? BankersChequeLeafId { get; set; }

        public Guid DebitChartOfAccountId { get; set; }

        public int DebitChartOfAccountAccountCode { get; set; }

        public string DebitChartOfAccountAccountName { get; set; }

        public Guid? DebitCustomerAccountId { get; set; }

        public Guid? DebitAccountClosureRequestId { get; set; }

        public Guid? DebitLoanDisbursementQueueId { get; set; }

        public int Funding { get; set; }

        public decimal Amount { get; set; }

        public decimal Tariffs { get; set; }

        public string Payee { get; set; }

        public string Reference { get; set; }

        public bool Chargeable { get; set; }

        public bool IsPrinted { get; set; }

        public string PrintedNumber { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
