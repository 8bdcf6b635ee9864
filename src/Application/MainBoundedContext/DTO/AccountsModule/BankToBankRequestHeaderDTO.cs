/*
 * Groups the tariffs and expense apportionments for a bank-to-bank request with their totals; the
 * totals are stored fields, not summed from the lists.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class BankToBankRequestHeaderDTO : BindingModelBase
    {
        public List<TariffWrapper> Tariffs { get; set; }

        public decimal TariffsAmount { get; set; }

        public decimal TariffsRequestAmount { get; set; }

        public List<ApportionmentDTO> Expenses { get; set; }

        public decimal ExpensesAmount { get; set; }
    }
}
