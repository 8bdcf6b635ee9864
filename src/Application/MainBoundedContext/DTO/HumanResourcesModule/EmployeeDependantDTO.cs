using System;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class EmployeeDependantDTO : BindingModelBase
    {
        public Guid Id { get; set; }
    }
}
