/*
 * Names one credit type by Id and Description.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class CreditTypeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }
    }
}
