/*
 * Links a terminal to a commission by id, and can also carry the full CommissionDTO, which stays
 * null unless it is filled.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class MobileToBankTerminalCommissionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid MobileToBankTerminalId { get; set; }

        public Guid CommissionId { get; set; }

        public CommissionDTO Commission { get; set; }
    }
}
