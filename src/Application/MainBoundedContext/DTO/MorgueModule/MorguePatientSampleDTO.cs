/*
 * Carries a sample taken from a morgue patient. It holds the patient's id and name, the
 * technician, description and remarks, and a raw byte status. It also records who returned or
 * disposed of the sample and when.
 */
using System;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class MorguePatientSampleDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid MorguePatientId { get; set; }

        public string MorguePatientFullName { get; set; }

        public Guid MorgueTechnicianId { get; set; }

        public string Description { get; set; }

        public string Remarks { get; set; }

        public string AdditionalRemarks { get; set; }

        public byte RecordStatus { get; set; }

        public string ReturnedBy { get; set; }

        /// <summary>
        /// ReturnedDate and DisposedDate are nullable, so either can be empty.
        /// </summary>
        public DateTime? ReturnedDate { get; set; }

        public string DisposedBy { get; set; }

        public DateTime? DisposedDate { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
