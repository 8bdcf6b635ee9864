/*
 * Carries a disciplinary case against vehicle personnel. It holds the incident and court details,
 * cash bail with refund flags, orders and remarks. It also holds an attached file's name, title,
 * description and MIME type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.VehicleFleetModule
{
    public class VehiclePersonnelDisciplinaryCaseDTO : BindingModelBase, IValidatableObject
    {
        public Guid Id { get; set; }

        public Guid VehiclePersonnelId { get; set; }

        public string VehiclePersonnelBadgeNumber { get; set; }

        public DateTime IncidentDate { get; set; }

        [Required(ErrorMessage = "Description is required.")]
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

        public DateTime CreatedDate { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Description is covered by Required; the personnel id is a Guid, so only this
            // Guid.Empty test stops a case with no one attached. Nothing else is checked here, so
            // court, bail and file fields may stay empty.
            if (VehiclePersonnelId == Guid.Empty)
                yield return new ValidationResult("Vehicle personnel is required.", new[] { "VehiclePersonnelId" });
        }
    }
}
