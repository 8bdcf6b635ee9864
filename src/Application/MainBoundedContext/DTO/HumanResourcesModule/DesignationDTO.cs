/*
 * Carries a designation's Guid identity and its free-text description, on BindingModelBase.
 */
using System;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class DesignationDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }
    }
}
