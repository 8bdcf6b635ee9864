/*
 * A morgue patient record: a serial number, the assigned bed, personal and address values, notes,
 * death and registration each split into a date and a time of day, a status byte, release details
 * and a lock flag changed only through Lock and UnLock.
 */
using System;
using Domain.MainBoundedContext.MorgueModule.Aggregates.BedAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientAgg
{
    public class MorguePatient : Entity
    {
        public int SerialNumber { get; set; }

        public Guid BedId { get; set; }

        public virtual Bed Bed { get; set; }

        public virtual Individual Individual { get; set; }

        public virtual Address Address { get; set; }

        public string AdditionalNotes { get; set; }

        public string PropertyNotes { get; set; }

        public DateTime DeathDate { get; set; }

        public TimeSpan DeathTime { get; set; }

        public DateTime RegistrationDate { get; set; }

        public TimeSpan RegistrationTime { get; set; }

        public byte RecordStatus { get; set; }

        public string ReleasedBy { get; set; }

        public DateTime? ReleasedDate { get; set; }

        public bool IsLocked { get; private set; }

        public string FullName
        {
            // Joins first and last name with a space and trims, so FirstName "A" with an empty or
            // null LastName gives "A" rather than "A "; with no Individual the result is null.
            get { return Individual == null ? null : string.Format("{0} {1}", Individual.FirstName, Individual.LastName).Trim(); }
        }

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
