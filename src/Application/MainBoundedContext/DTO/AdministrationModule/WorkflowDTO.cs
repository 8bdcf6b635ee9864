/*
 * Describes one workflow record: the record it concerns, its integer permission type and status,
 * whether it is matched, who created it and when, and its branch, integer reference number and
 * text secondary reference.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class WorkflowDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid RecordId { get; set; }

        public int SystemPermissionType { get; set; }

        public string Description { get; set; }

        public int Status { get; set; }

        public bool IsMatched { get; set; }

        public string Remarks { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public Guid BranchId { get; set; }

        public int ReferenceNumber { get; set; }

        public string SecondaryReference { get; set; }
    }
}
