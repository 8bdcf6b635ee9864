/*
 * Builds filters over patient samples: a match-all default, a case-insensitive text search over
 * description, remarks and the patient's names, that search limited to one patient, and one
 * patient's samples still at status 0.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientSampleAgg
{
    public static class MorguePatientSampleSpecifications
    {
        public static Specification<MorguePatientSample> DefaultSpec()
        {
            return new TrueSpecification<MorguePatientSample>();
        }

        public static Specification<MorguePatientSample> MorguePatientSampleFullText(string text)
        {
            // Null or whitespace-only text returns the match-all filter.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            // The search reaches through MorguePatient.Individual, so "ann" matches a sample whose
            // patient's first name is "Anne" even when its description and remarks lack that text.
            return new DirectSpecification<MorguePatientSample>(s => s.Description.ToLower().Contains(text) || s.Remarks.ToLower().Contains(text) ||
                s.MorguePatient.Individual.FirstName.ToLower().Contains(text) || s.MorguePatient.Individual.LastName.ToLower().Contains(text));
        }

        public static Specification<MorguePatientSample> MorguePatientSampleFullText(Guid morguePatientId, string text)
        {
            // The patient id is ANDed with the text filter, which is match-all when the text is
            // blank.
            return new DirectSpecification<MorguePatientSample>(s => s.MorguePatientId == morguePatientId) & MorguePatientSampleFullText(text);
        }

        /// <summary>
        /// The samples of a patient that are still out: neither returned nor disposed of.
        /// </summary>
        public static Specification<MorguePatientSample> TakenSamples(Guid morguePatientId)
        {
            return new DirectSpecification<MorguePatientSample>(s => s.MorguePatientId == morguePatientId && s.RecordStatus == 0);
        }
    }
}
