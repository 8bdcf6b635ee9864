/*
 * Creates a relationship manager from an employee id, a supplier id, a type code and remarks, then
 * gives it a new identity; it starts unlocked because IsLocked defaults to false.
 */
using System;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.RelationshipManagerAgg
{
    public static class RelationshipManagerFactory
    {
        public static RelationshipManager CreateRelationshipManager(Guid? employeeId, Guid? supplierId, int type, string remarks)
        {
            var relationshipManager = new RelationshipManager
            {
                EmployeeId = employeeId,
                SupplierId = supplierId,
                Type = type,
                Remarks = remarks
            };

            relationshipManager.GenerateNewIdentity();

            return relationshipManager;
        }
    }
}
