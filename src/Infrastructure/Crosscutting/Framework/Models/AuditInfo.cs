/*
 * One changed column of an audited record, with its old and new values as text.
 */
namespace Infrastructure.Crosscutting.Framework.Models
{
    public class AuditInfo
    {
        public string ColumnName { get; set; }

        public string OriginalValue { get; set; }

        public string NewValue { get; set; }
    }
}
