using System;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class EmployeeEmergencyContactDTO : BindingModelBase
    {
        public Guid Id { get; set; }
    }
}
