/*
 * Carries a petty cashier with its account and running figures. Its shape matches
 * ExternalAgencyDTO apart from AgencyType, and the balance and totals are stored values, not
 * computed here.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class PettyCashierDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BranchId { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public string Description { get; set; }

        public short Code { get; set; }

        public bool IsLocked { get; set; }

        public decimal BookBalance { get; set; }

        public decimal TotalCredits { get; set; }

        public decimal TotalDebits { get; set; }

        public int ItemsCount { get; set; }
    }
}
