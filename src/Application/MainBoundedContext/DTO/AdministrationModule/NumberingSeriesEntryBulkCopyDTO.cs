using System;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    /// <summary>
    /// One row of the numbering series entries table, for bulk insertion.
    /// </summary>
    public class NumberingSeriesEntryBulkCopyDTO
    {
        public Guid Id { get; set; }

        public Guid NumberingSeriesId { get; set; }

        public int SequentialNumber { get; set; }

        public byte Status { get; set; }

        public string Reference { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
