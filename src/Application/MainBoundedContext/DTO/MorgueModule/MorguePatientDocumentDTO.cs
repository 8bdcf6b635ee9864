/*
 * Carries a document stored for a morgue patient: file name, title, description, MIME type and
 * when it was added.
 */
using System;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class MorguePatientDocumentDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid MorguePatientId { get; set; }

        public string FileName { get; set; }

        public string FileTitle { get; set; }

        public string FileDescription { get; set; }

        public string FileMIMEType { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
