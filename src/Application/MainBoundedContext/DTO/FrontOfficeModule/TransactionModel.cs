using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    /// <summary>
    /// What a cash payment posts: the amount, the accounts it moves between and how the journal is described.
    /// </summary>
    public class TransactionModel
    {
        public Guid PostingPeriodId { get; set; }

        public Guid BranchId { get; set; }

        public decimal TotalValue { get; set; }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        public int ModuleNavigationItemCode { get; set; }

        public int TransactionCode { get; set; }

        public DateTime? ValueDate { get; set; }

        public Guid CreditChartOfAccountId { get; set; }

        public Guid DebitChartOfAccountId { get; set; }
    }
}
