/*
 * Records one permission type, held as an int, that is withheld under a given temporary access
 * control entry.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.TemporaryAccessControlSuppressedPermissionAgg
{
    public class TemporaryAccessControlSuppressedPermission : Entity
    {
        public Guid TemporaryAccessControlId { get; set; }

        public int SystemPermissionType { get; set; }
    }
}
