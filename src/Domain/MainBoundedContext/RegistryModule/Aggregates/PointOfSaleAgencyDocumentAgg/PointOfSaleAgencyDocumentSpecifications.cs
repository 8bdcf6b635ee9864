/*
 * Builds a search filter for agency documents. Blank or whitespace-only text returns a
 * TrueSpecification. Other text is matched, ignoring case, as a substring of the file name, title,
 * description or document reference.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyDocumentAgg
{
    public static class PointOfSaleAgencyDocumentSpecifications
    {
        public static Specification<PointOfSaleAgencyDocument> FullText(string text, int pointOfSaleAgencyFilter)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<PointOfSaleAgencyDocument>();

            // For example, "  Invoice " becomes "invoice" and matches a title of "Signed INVOICE
            // copy".
            text = text.Trim().ToLower();

            return new DirectSpecification<PointOfSaleAgencyDocument>(c => c.FileName.ToLower().Contains(text)
                || c.FileTitle.ToLower().Contains(text)
                || c.FileDescription.ToLower().Contains(text)
                || c.DocumentReference.ToLower().Contains(text));
        }
    }
}
