/*
 * Creates a disciplinary case from all of its fields in a single call and gives it a new identity,
 * so the caller gets an entity that is ready to add to a repository.
 */
using System;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehiclePersonnelDisciplinaryCaseAgg
{
    public static class VehiclePersonnelDisciplinaryCaseFactory
    {
        /// <summary>
        /// Each value is passed straight through with no checks. Null strings, a zero bail, or a
        /// case marked refunded but not sent for refunds are all accepted as given.
        /// </summary>
        public static VehiclePersonnelDisciplinaryCase CreateVehiclePersonnelDisciplinaryCase(Guid vehiclePersonnelId, DateTime incidentDate, string description, string court, DateTime? courtDate, decimal cashBail, bool sentForRefunds, bool refunded, string orders, string finalOrders, string remarks, string fileName, string fileTitle, string fileDescription, string fileMIMEType)
        {
            var vehiclePersonnelDisciplinaryCase = new VehiclePersonnelDisciplinaryCase
            {
                VehiclePersonnelId = vehiclePersonnelId,
                IncidentDate = incidentDate,
                Description = description,
                Court = court,
                CourtDate = courtDate,
                CashBail = cashBail,
                SentForRefunds = sentForRefunds,
                Refunded = refunded,
                Orders = orders,
                FinalOrders = finalOrders,
                Remarks = remarks,
                FileName = fileName,
                FileTitle = fileTitle,
                FileDescription = fileDescription,
                FileMIMEType = fileMIMEType,
            };

            // The fresh object's Id is Guid.Empty, so this assigns a sequential Guid.
            vehiclePersonnelDisciplinaryCase.GenerateNewIdentity();

            return vehiclePersonnelDisciplinaryCase;
        }
    }
}
