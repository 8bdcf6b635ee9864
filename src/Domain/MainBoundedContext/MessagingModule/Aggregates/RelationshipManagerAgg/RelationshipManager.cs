/*
 * A relationship manager entity linked to an employee or a supplier by optional ids, with a type
 * code, remarks and a lock flag that only Lock and UnLock change.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.RelationshipManagerAgg
{
    public class RelationshipManager : Entity
    {
        public Guid? EmployeeId { get; set; }

        public Guid? SupplierId { get; set; }

        public int Type { get; set; }

        public string Remarks { get; set; }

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
