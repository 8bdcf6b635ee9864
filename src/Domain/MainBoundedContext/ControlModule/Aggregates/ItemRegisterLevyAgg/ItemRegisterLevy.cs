/*
 * Links one ItemRegister to one Levy by their ids, with navigations to both; an item with several
 * levies has one row per levy.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LevyAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterLevyAgg
{
    public class ItemRegisterLevy : Entity
    {
        public Guid ItemRegisterId { get; set; }

        public Guid LevyId { get; set; }

        public virtual ItemRegister ItemRegister { get; set; }

        public virtual Levy Levy { get; set; }
    }
}
