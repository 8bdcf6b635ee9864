/*
 * Describes one posting period by its start and end dates and its active, closed and locked flags.
 * Nothing here checks that the start comes before the end.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class PostingPeriodDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public DateTime DurationEndDate { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public string Description { get; set; }

        public DateTime DurationStartDate { get; set; }

        public bool IsActive { get; set; }

        public bool IsClosed { get; set; }

        public bool IsLocked { get; set; }
    }
}
