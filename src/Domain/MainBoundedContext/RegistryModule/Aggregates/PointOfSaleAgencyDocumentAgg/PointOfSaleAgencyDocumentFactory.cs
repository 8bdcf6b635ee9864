/*
 * Builds a new PointOfSaleAgencyDocument by copying each argument, unchecked, into the matching
 * property. It then calls GenerateNewIdentity on it before handing it back.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyDocumentAgg
{
    public static class PointOfSaleAgencyDocumentFactory
    {
        public static PointOfSaleAgencyDocument CreatePointOfSaleAgencyDocument(Guid pointOfSaleAgencyId, string fileName, string fileTitle, string fileDescription, string fileMIMEType, string documentReference)
        {
            var pointOfSaleAgencyDocument = new PointOfSaleAgencyDocument
            {
                PointOfSaleAgencyId = pointOfSaleAgencyId,
                FileName = fileName,
                FileTitle = fileTitle,
                FileDescription = fileDescription,
                FileMIMEType = fileMIMEType,
                DocumentReference = documentReference
            };

            // This runs once per document made here; a document created with new directly never
            // gets this call.
            pointOfSaleAgencyDocument.GenerateNewIdentity();

            return pointOfSaleAgencyDocument;
        }
    }
}
