/*
 * Carries only a salary group's Guid identity, on top of BindingModelBase.
 */
using System;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class SalaryGroupDTO : BindingModelBase
    {
        public Guid Id { get; set; }
    }
}
