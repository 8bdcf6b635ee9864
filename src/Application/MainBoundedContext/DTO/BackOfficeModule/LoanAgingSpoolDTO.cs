/*
 * Header for one loan aging run: batch number, int-coded date filter, cut-off date and reference,
 * plus who created it and when, with no logic.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanAgingSpoolDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int BatchNumber { get; set; }

        public int DateFilter { get; set; }

        public DateTime CutOffDate { get; set; }

        public string Reference { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
