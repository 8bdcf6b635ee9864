using System;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    /// <summary>
    /// Plain DTO with no validation; the end date is not checked against the start date.
    /// </summary>
    public class HolidayDTO
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public DateTime DurationStartDate { get; set; }

        public DateTime DurationEndDate { get; set; }
    }
}
