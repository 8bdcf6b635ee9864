namespace Application.MainBoundedContext.DTO
{
    /// <summary>
    /// One column's change in an audited record.
    /// </summary>
    public class AuditRecordDTO
    {
        public string ColumnName { get; set; }

        public string OriginalValue { get; set; }

        public string NewValue { get; set; }
    }
}
