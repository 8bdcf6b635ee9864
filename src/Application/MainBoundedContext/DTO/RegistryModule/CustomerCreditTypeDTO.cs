/*
 * Links a customer to a credit type by id and can also carry the full credit type DTO from the
 * accounts module.
 */
using System;
using Application.MainBoundedContext.DTO.AccountsModule;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class CustomerCreditTypeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        public Guid CreditTypeId { get; set; }

        public CreditTypeDTO CreditType { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
