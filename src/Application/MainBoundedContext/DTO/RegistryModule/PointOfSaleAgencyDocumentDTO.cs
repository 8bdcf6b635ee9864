/*
 * Describes one document filed against a point-of-sale agency: file name, title, description, MIME
 * type and a document reference, with audit fields; the file content itself is not a property
 * here.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class PointOfSaleAgencyDocumentDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid PointOfSaleAgencyId { get; set; }

        public string FileName { get; set; }

        public string FileTitle { get; set; }

        public string FileDescription { get; set; }

        public string FileMIMEType { get; set; }

        public string DocumentReference { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
