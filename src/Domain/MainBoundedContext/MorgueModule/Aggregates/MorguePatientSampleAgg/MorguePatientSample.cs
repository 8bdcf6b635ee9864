/*
 * Holds a sample taken from a morgue patient, linked by id to both the patient and the technician
 * who took it. It also keeps description and remark text and records who returned or disposed of
 * the sample and when.
 */
using System;
using Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientAgg;
using Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueTechnicianAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientSampleAgg
{
    /// <summary>
    /// A sample taken from a patient: RecordStatus is 0 while it is out, 1 once returned, 2 once disposed of.
    /// </summary>
    public class MorguePatientSample : Entity
    {
        public Guid MorguePatientId { get; set; }

        public virtual MorguePatient MorguePatient { get; set; }

        public Guid MorgueTechnicianId { get; set; }

        public virtual MorgueTechnician MorgueTechnician { get; set; }

        public string Description { get; set; }

        public string Remarks { get; set; }

        public string AdditionalRemarks { get; set; }

        /// <summary>
        /// TakenSamples compares this byte with 0. The factory never sets it, so a newly created
        /// sample starts at 0.
        /// </summary>
        public byte RecordStatus { get; set; }

        public string ReturnedBy { get; set; }

        /// <summary>
        /// ReturnedDate and DisposedDate are nullable and stay null until they are set; nothing
        /// here ties them to RecordStatus.
        /// </summary>
        public DateTime? ReturnedDate { get; set; }

        public string DisposedBy { get; set; }

        public DateTime? DisposedDate { get; set; }
    }
}
