/*
 * Pairs a revenue tax with a levy by id, with an optional LevyDTO that stays null unless it is
 * filled.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class RevenueWithholdingTaxDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid RevenueTaxId { get; set; }

        public Guid LevyId { get; set; }

        public LevyDTO Levy { get; set; }
    }
}
