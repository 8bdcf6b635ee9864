/*
 * Carries an audit entry's narration and its column changes as a list, plus a separate
 * serialized-records string.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO
{
    public class AuditLogDTO : BindingModelBase
    {
        public string AdditionalNarration { get; set; }

        public List<AuditRecordDTO> AuditRecords { get; set; }

        public string SerializedAuditRecords { get; set; }
    }
}
