/*
 * Links a membership class to a debit type by id, with DebitType optionally holding the full debit
 * type record.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class MembershipClassDebitTypeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid MembershipClassId { get; set; }

        public Guid DebitTypeId { get; set; }

        public DebitTypeDTO DebitType { get; set; }
    }
}
