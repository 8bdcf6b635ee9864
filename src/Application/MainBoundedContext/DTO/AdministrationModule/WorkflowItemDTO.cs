using System;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class WorkflowItemDTO
    {
        public Guid Id { get; set; }
    }
}
