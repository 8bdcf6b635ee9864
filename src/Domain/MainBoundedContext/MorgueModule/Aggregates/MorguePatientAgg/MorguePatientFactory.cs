/*
 * Builds a new MorguePatient from the caller's bed, person, address, notes and the death and
 * registration dates and times. It marks the record active and assigns it a fresh identity before
 * returning it.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientAgg
{
    public static class MorguePatientFactory
    {
        public static MorguePatient CreateMorguePatient(Guid bedId, Individual individual, Address address, string additionalNotes, string propertyNotes, DateTime deathDate,
            DateTime registrationDate, TimeSpan deathTime, TimeSpan registrationTime)
        {
            var morguePatient = new MorguePatient
            {
                BedId = bedId,
                Individual = individual,
                Address = address,
                AdditionalNotes = additionalNotes,
                PropertyNotes = propertyNotes,
                DeathDate = deathDate,
                RegistrationDate = registrationDate,
                DeathTime = deathTime,
                RegistrationTime = registrationTime,
                RecordStatus = (byte)RecordStatusEnum.Active
            };

            // The identity is generated here after the fields are filled; callers never supply a
            // key.
            morguePatient.GenerateNewIdentity();

            return morguePatient;
        }
    }
}
