/*
 * Creates a sample for a patient and technician with its description and remarks, then assigns it
 * a new identity.
 */
using System;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientSampleAgg
{
    public static class MorguePatientSampleFactory
    {
        public static MorguePatientSample CreateMorguePatientSample(Guid morguePatientId, Guid morgueTechnicianId, string description, string remarks)
        {
            // RecordStatus and the return and disposal fields keep their defaults (0 and null), so
            // a new sample counts as taken under TakenSamples.
            var morguePatientSample = new MorguePatientSample
            {
                MorguePatientId = morguePatientId,
                MorgueTechnicianId = morgueTechnicianId,
                Description = description,
                Remarks = remarks
            };

            morguePatientSample.GenerateNewIdentity();

            return morguePatientSample;
        }
    }
}
