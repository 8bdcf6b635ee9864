/*
 * Attaches one commission to a mobile-to-bank terminal; the terminal is held only by id, while the
 * commission has a navigation property.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CommissionAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankTerminalCommissionAgg
{
    public class MobileToBankTerminalCommission : Entity
    {
        public Guid MobileToBankTerminalId { get; set; }

        public Guid CommissionId { get; set; }

        public virtual Commission Commission { get; set; }
    }
}
