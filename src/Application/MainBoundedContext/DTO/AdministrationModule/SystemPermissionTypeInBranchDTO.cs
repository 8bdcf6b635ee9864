/*
 * Links one system permission type, held as an integer, to a branch given by id and description.
 */
using System;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class SystemPermissionTypeInBranchDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int SystemPermissionType { get; set; }

        public Guid BranchId { get; set; }

        public string BranchDescription { get; set; }
    }
}
