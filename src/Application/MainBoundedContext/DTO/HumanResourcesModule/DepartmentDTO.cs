/*
 * Carries only a department's Guid identity, on top of BindingModelBase.
 */
using System;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class DepartmentDTO : BindingModelBase
    {
        public Guid Id { get; set; }
    }
}
