/*
 * One loan aging run: a batch number, an int date filter, the cut-off date and a reference.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanAgingSpoolAgg
{
    public class LoanAgingSpool : Entity
    {
        public int BatchNumber { get; set; }

        public int DateFilter { get; set; }

        public DateTime CutOffDate { get; set; }

        public string Reference { get; set; }
    }
}
