/*
 * Plain data holder for a file record tied to a point-of-sale agency through PointOfSaleAgencyId.
 * It carries name, title, description, MIME type and a document reference, all freely settable.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyDocumentAgg
{
    public class PointOfSaleAgencyDocument : Entity
    {
        public Guid PointOfSaleAgencyId { get; set; }

        public string FileName { get; set; }

        public string FileTitle { get; set; }

        public string FileDescription { get; set; }

        public string FileMIMEType { get; set; }

        public string DocumentReference { get; set; }
    }
}
