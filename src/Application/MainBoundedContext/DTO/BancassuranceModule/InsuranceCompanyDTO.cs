using System;

namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    public class InsuranceCompanyDTO : BindingModelBase
    {
        public Guid Id { get; set; }
    }
}
