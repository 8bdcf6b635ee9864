/*
 * Builds query specifications over EventRegister. One is a match-everything default. The other
 * keeps events whose Duration overlaps a date window and, when text is given, whose title,
 * description, location or remarks contain it, ignoring case.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EventRegisterAgg
{
    public static class EventRegisterSpecifications
    {
        public static Specification<EventRegister> DefaultSpec()
        {
            return new TrueSpecification<EventRegister>();
        }

        /// <summary>
        /// Events whose date range overlaps the given one and whose descriptive fields hold the text.
        /// </summary>
        public static Specification<EventRegister> FullText(DateTime startDate, DateTime endDate, string text, int eventRegisterFilter)
        {
            // Both bounds drop their time of day, so a window starting on day 5 at 14:00 still
            // keeps an event that ended on day 5 at midnight.
            var from = startDate.Date;
            var to = endDate.Date;

            // An event is kept when it starts on or before the window's last day and ends on or
            // after its first day. For a window of days 5 to 10, events on days 3 to 5 and 10 to
            // 12 match, but one on days 1 to 4 does not.
            Specification<EventRegister> specification = new DirectSpecification<EventRegister>(x => x.Duration.StartDate <= to && x.Duration.EndDate >= from);

            if (!string.IsNullOrWhiteSpace(text))
            {
                // The text is lowered once here and captured by the lambda, and each field is
                // lowered inside the expression, so "Board" and "BOARD" match alike. Blank or
                // whitespace text skips this filter entirely.
                text = text.Trim().ToLower();

                specification &= new DirectSpecification<EventRegister>(x => x.Title.ToLower().Contains(text) || x.Description.ToLower().Contains(text)
                    || x.Location.ToLower().Contains(text) || x.Remarks.ToLower().Contains(text));
            }

            return specification;
        }
    }
}
