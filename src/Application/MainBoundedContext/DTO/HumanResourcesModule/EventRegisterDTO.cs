/*
 * Carries one calendar event for an employee. It holds a title, description and type, a date range
 * with start and end times, and a custom repeat schedule with frequency, frequency type and
 * weekday flags. It also records how the schedule ends, plus location, remarks, lock flag and
 * creation date. Through IValidatableObject, validation adds a date-order check beside the
 * Required check on Title.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class EventRegisterDTO : BindingModelBase, IValidatableObject
    {
        public Guid Id { get; set; }

        public Guid EmployeeId { get; set; }

        /// <summary>
        /// RequiredAttribute by default rejects null, empty and whitespace-only strings, so any of
        /// these fails with this message.
        /// </summary>
        [Required(ErrorMessage = "Title is required.")]
        public string Title { get; set; }

        public string Description { get; set; }

        public int Type { get; set; }

        public DateTime DurationStartDate { get; set; }

        public DateTime DurationEndDate { get; set; }

        public TimeSpan TimeDurationStartTime { get; set; }

        public TimeSpan TimeDurationEndTime { get; set; }

        public int CustomScheduleFrequency { get; set; }

        public int CustomScheduleFrequencyType { get; set; }

        public bool CustomScheduleMonday { get; set; }

        public bool CustomScheduleTuesday { get; set; }

        public bool CustomScheduleWednesday { get; set; }

        public bool CustomScheduleThursday { get; set; }

        public bool CustomScheduleFriday { get; set; }

        public bool CustomScheduleSaturday { get; set; }

        public bool CustomScheduleSunday { get; set; }

        /// <summary>
        /// ScheduleEndType is an int code beside a nullable end date and an occurrence count that
        /// defaults to 0; nothing here checks that they fit together.
        /// </summary>
        public int ScheduleEndType { get; set; }

        public DateTime? ScheduleEndEndDate { get; set; }

        public int ScheduleEndOccurrences { get; set; }

        public string Location { get; set; }

        public string Remarks { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Yields at most one error, keyed to DurationEndDate so it shows against that field. The
        /// comparison uses the full DateTime values, so a start at 09:00 and an end at 08:00 on the
        /// same day fails, while equal values pass. The separate TimeSpan fields are not compared.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (DurationEndDate < DurationStartDate)
                yield return new ValidationResult("End date cannot be earlier than start date.", new[] { "DurationEndDate" });
        }
    }
}
