/*
 * Records one permission type suppressed under a temporary access grant; its comparer matches rows
 * by that type alone.
 */
using System;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class TemporaryAccessControlSuppressedPermissionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid TemporaryAccessControlId { get; set; }

        public int SystemPermissionType { get; set; }
    }
}
