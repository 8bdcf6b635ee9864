/*
 * Describes a point-of-sale terminal held by a branch, which is also reachable by navigation, plus
 * a teller id, description, unique identifier and MSISDN. IsLocked has a private setter and
 * changes only through Lock and UnLock.
 */
using System;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PointOfSaleTerminalAgg
{
    public class PointOfSaleTerminal : Entity
    {
        public Guid BranchId { get; set; }

        public virtual Branch Branch { get; set; }

        public Guid TellerId { get; set; }

        public string Description { get; set; }

        public string UniqueIdentifier { get; set; }

        public string MSISDN { get; set; }

        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
