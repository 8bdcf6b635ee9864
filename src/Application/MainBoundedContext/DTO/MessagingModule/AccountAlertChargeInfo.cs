using System;
using Application.MainBoundedContext.DTO.AccountsModule;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    /// <summary>
    /// What the charges of an alert are posted against: the journal's particulars and the customer accounts to
    /// credit and debit.
    /// </summary>
    public class AccountAlertChargeInfo
    {
        public Guid? ParentJournalId { get; set; }

        public Guid BranchId { get; set; }

        public Guid? AlternateChannelLogId { get; set; }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        public int ModuleNavigationItemCode { get; set; }

        public int TransactionCode { get; set; }

        public CustomerAccountDTO CreditCustomerAccount { get; set; }

        public CustomerAccountDTO DebitCustomerAccount { get; set; }
    }
}
