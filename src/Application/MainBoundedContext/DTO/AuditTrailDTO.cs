/*
 * Like AuditLogDTO, but with an XML payload in place of the narration text.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO
{
    public class AuditTrailDTO : BindingModelBase
    {
        public string XmlPayload { get; set; }

        public List<AuditRecordDTO> AuditRecords { get; set; }

        public string SerializedAuditRecords { get; set; }
    }
}
