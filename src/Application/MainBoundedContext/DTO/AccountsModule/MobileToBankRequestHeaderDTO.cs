/*
 * Groups tariff lines and expense apportionments with their stored totals. Nothing here computes
 * the totals from the lists, and both lists are null until assigned.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class MobileToBankRequestHeaderDTO : BindingModelBase
    {
        public List<TariffWrapper> Tariffs { get; set; }

        public decimal TariffsAmount { get; set; }

        public decimal TariffsTotalAmount { get; set; }

        public List<ApportionmentDTO> Expenses { get; set; }

        public decimal ExpensesAmount { get; set; }
    }
}
