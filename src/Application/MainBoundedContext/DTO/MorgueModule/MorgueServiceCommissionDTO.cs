/*
 * Ties a commission, held as a full CommissionDTO, to a morgue service through MorgueServiceId.
 */
using System;
using Application.MainBoundedContext.DTO.AccountsModule;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class MorgueServiceCommissionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid MorgueServiceId { get; set; }

        public CommissionDTO Commission { get; set; }
    }
}
