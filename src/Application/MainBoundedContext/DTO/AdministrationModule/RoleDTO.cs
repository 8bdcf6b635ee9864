/*
 * Read-side shape of a role: the binding model's fields plus a creation date, with no validation
 * attributes.
 */
using System;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class RoleDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
