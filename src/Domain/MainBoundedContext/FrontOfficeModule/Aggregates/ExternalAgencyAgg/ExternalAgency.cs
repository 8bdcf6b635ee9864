/*
 * Describes an external agency attached to a branch and a ledger account, with an integer agency
 * type and a short code; IsLocked has a private setter and changes only through Lock and UnLock.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.ExternalAgencyAgg
{
    public class ExternalAgency : Entity
    {
        public Guid BranchId { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public string Description { get; set; }

        public int AgencyType { get; set; }

        public short Code { get; set; }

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
