using System;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class EmployeeReferralDTO : BindingModelBase
    {
        public Guid Id { get; set; }
    }
}
