/*
 * Ties a refund type id to a nested CommissionDTO. ValidateAll does not descend into Commission's
 * own annotations.
 */
using System;
using Application.MainBoundedContext.DTO.AccountsModule;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class RefundTypeCommissionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid RefundTypeId { get; set; }

        public CommissionDTO Commission { get; set; }
    }
}
