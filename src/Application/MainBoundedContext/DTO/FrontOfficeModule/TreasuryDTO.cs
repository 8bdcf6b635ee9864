/*
 * Carries a treasury's Guid identity, the branch it belongs to, the chart-of-accounts entry it
 * maps to, and a description.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class TreasuryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BranchId { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public string Description { get; set; }
    }
}
