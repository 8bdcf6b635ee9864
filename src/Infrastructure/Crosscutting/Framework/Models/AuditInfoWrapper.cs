using System.Collections.Generic;

namespace Infrastructure.Crosscutting.Framework.Models
{
    /// <summary>
    /// The changed columns of an audited record, as they are kept (XML-serialized) in an audit narration.
    /// </summary>
    public class AuditInfoWrapper
    {
        public List<AuditInfo> AuditInfoCollection { get; set; }
    }
}
