/*
 * A login account bound to one employee and one role, each held by id and navigation property. It
 * carries a user-name description, session-lock and two-factor flags, a dashboard code,
 * third-party notification fields, and a lock flag that only Lock and UnLock change.
 */
using System;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.RoleAgg;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.UserAgg
{
    public class User : Entity
    {
        public Guid EmployeeId { get; set; }

        public virtual Employee Employee { get; set; }

        public Guid RoleId { get; set; }

        public virtual Role Role { get; set; }

        public string Description { get; set; }

        public bool SessionLocked { get; set; }

        public bool TwoFactorActivated { get; set; }

        public int DashboardCode { get; set; }

        /// <summary>
        /// While this is false, QueableUsers can select the user, provided its creation date is
        /// recent enough.
        /// </summary>
        public bool IsThirdPartyNotified { get; set; }

        public string ThirdPartyNotifiedResponse { get; set; }

        public string ThirdPartyReference { get; set; }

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
