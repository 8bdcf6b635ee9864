/*
 * Records one disciplinary incident against a vehicle personnel entry: its date, any court
 * hearing, cash bail and refund state, orders, remarks, and the name, title, description and MIME
 * type of an attached file.
 */
using System;
using Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehiclePersonnelAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehiclePersonnelDisciplinaryCaseAgg
{
    public class VehiclePersonnelDisciplinaryCase : Entity
    {
        public Guid VehiclePersonnelId { get; set; }

        public virtual VehiclePersonnel VehiclePersonnel { get; set; }

        /// <summary>
        /// This is not nullable, unlike CourtDate, so every case carries an incident date.
        /// </summary>
        public DateTime IncidentDate { get; set; }

        public string Description { get; set; }

        public string Court { get; set; }

        public DateTime? CourtDate { get; set; }

        public decimal CashBail { get; set; }

        public bool SentForRefunds { get; set; }

        public bool Refunded { get; set; }

        public string Orders { get; set; }

        public string FinalOrders { get; set; }

        public string Remarks { get; set; }

        public string FileName { get; set; }

        public string FileTitle { get; set; }

        public string FileDescription { get; set; }

        public string FileMIMEType { get; set; }
    }
}
