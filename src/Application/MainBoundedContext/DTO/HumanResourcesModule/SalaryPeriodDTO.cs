/*
 * Carries only a salary period's Guid identity, on top of BindingModelBase.
 */
using System;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class SalaryPeriodDTO : BindingModelBase
    {
        public Guid Id { get; set; }
    }
}
