/*
 * Builds query filters over patient documents: a match-all default, a case-insensitive substring
 * search over file name, title and description, and that same search narrowed to one patient.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientDocumentAgg
{
    public static class MorguePatientDocumentSpecifications
    {
        public static Specification<MorguePatientDocument> DefaultSpec()
        {
            return new TrueSpecification<MorguePatientDocument>();
        }

        public static Specification<MorguePatientDocument> MorguePatientDocumentFullText(string text)
        {
            // Null, empty or whitespace-only text gives the match-all filter, so an empty search
            // lists every document.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            // The text is trimmed and lower-cased once, and each field is lower-cased inside the
            // filter, so " Scan " matches the title "CT scan".
            text = text.Trim().ToLower();

            return new DirectSpecification<MorguePatientDocument>(d => d.FileName.ToLower().Contains(text) || d.FileTitle.ToLower().Contains(text) || d.FileDescription.ToLower().Contains(text));
        }

        public static Specification<MorguePatientDocument> MorguePatientDocumentFullText(Guid morguePatientId, string text)
        {
            // The patient condition is ANDed with the text filter; when the text is blank that
            // filter is match-all, so only the patient condition remains.
            return new DirectSpecification<MorguePatientDocument>(d => d.MorguePatientId == morguePatientId) & MorguePatientDocumentFullText(text);
        }
    }
}
