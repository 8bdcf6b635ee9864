/*
 * Builds query filters for remarks: a match-all default, or a match on a substring of the
 * description.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.DataAttachmentRemarkAgg
{
    public static class DataAttachmentRemarkSpecifications
    {
        public static Specification<DataAttachmentRemark> DefaultSpec()
        {
            return new TrueSpecification<DataAttachmentRemark>();
        }

        public static Specification<DataAttachmentRemark> DataAttachmentRemarkFullText(string text)
        {
            // Null, empty or whitespace text falls back to the match-all DefaultSpec, so no text
            // filter is applied.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            return new DirectSpecification<DataAttachmentRemark>(c => c.Description.Contains(text));
        }
    }
}
