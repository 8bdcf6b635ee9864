/*
 * Carries a stored file: its id, document type code, narration, creator and creation date, an SKU
 * Guid, an integrity hash string and the raw bytes, which are null until set.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO
{
    public class MediaDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int FileDocumentType { get; set; }

        public string FileNarration { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public Guid SKU { get; set; }

        public string IntegrityHash { get; set; }

        public byte[] Content { get; set; }
    }
}
