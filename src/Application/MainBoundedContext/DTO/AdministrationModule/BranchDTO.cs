/*
 * Describes a branch by code and description, optionally linked to a numbering series through a
 * nullable id, plus lock and audit fields.
 */
using System;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class BranchDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int Code { get; set; }

        public string Description { get; set; }

        public Guid? NumberingSeriesId { get; set; }

        public bool IsLocked { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
