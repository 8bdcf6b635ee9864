/*
 * Groups a list of WorkflowDTO records under one id; Records is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class WorkflowItemDTO
    {
        public Guid Id { get; set; }

        public List<WorkflowDTO> Records { get; set; }
    }
}
