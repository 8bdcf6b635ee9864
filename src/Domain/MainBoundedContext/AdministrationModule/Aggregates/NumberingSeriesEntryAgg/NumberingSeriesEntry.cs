/*
 * One number within a numbering series. It holds a byte status, an optional reference, and who
 * last modified it and when.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.NumberingSeriesEntryAgg
{
    public class NumberingSeriesEntry : Entity
    {
        public Guid NumberingSeriesId { get; set; }

        public int SequentialNumber { get; set; }

        public byte Status { get; set; }

        public string Reference { get; set; }

        public string ModifiedBy { get; set; }

        public DateTime? ModifiedDate { get; set; }
    }
}
