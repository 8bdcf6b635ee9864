/*
 * Holds one entry of a numbering series: the series id, its sequential number, a status and a
 * reference.
 */
using System;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class NumberingSeriesEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid NumberingSeriesId { get; set; }

        public int SequentialNumber { get; set; }

        /// <summary>
        /// Status is an int here but a byte in NumberingSeriesEntryBulkCopyDTO, so only 0 to 255
        /// fit there.
        /// </summary>
        public int Status { get; set; }

        public string Reference { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
