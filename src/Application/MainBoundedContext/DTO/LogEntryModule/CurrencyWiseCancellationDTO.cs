/*
 * Carries one cancellation: an optional id, document number and date, the tariffs charged with
 * their total, the apportionment entries with the amount cancelled, and who cancelled it.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AggregatesModel.AccountsAggregate;

namespace Application.MainBoundedContext.DTO.LogEntryModule
{
    public class CurrencyWiseCancellationDTO : BindingModelBase
    {
        public Guid? CurrencyWiseCancellationId { get; set; }

        public string DocumentNumber { get; set; }

        public DateTime CreateDate { get; set; }

        /// <summary>
        /// TariffsAmount and CancellationAmount are set on their own; this class does not sum them
        /// from Tariffs or Apportionments.
        /// </summary>
        public List<TariffWrapper> Tariffs { get; set; }

        public decimal TariffsAmount { get; set; }

        public List<CancellationEntry> Apportionments { get; set; }

        public decimal CancellationAmount { get; set; }

        public string CancelledByUserFullName { get; set; }

        public string CancelledByUsername { get; set; }
    }
}
