/*
 * Links a membership class to a target product, identified by id and an int product code.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class MembershipClassProductDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid MembershipClassId { get; set; }

        public int ProductCode { get; set; }

        public Guid TargetProductId { get; set; }
    }
}
