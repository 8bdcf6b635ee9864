/*
 * Filters tickets: an all-matching default, and one requiring an exact category and status within
 * an inclusive creation-date range, with an optional search over title, description and secondary
 * description.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.TicketAgg
{
    public static class TicketSpecifications
    {
        public static Specification<Ticket> DefaultSpec()
        {
            return new TrueSpecification<Ticket>();
        }

        public static Specification<Ticket> TicketWithCategoryAndStatus(int category, int status, DateTime startDate, DateTime endDate, string text)
        {
            // Narrowed to byte before the lambda so it compares byte with byte; in the default
            // unchecked context a status of 260 wraps to 4.
            var ticketCategory = (byte)category;
            var ticketStatus = (byte)status;

            Specification<Ticket> specification = new DirectSpecification<Ticket>(t => t.Category == ticketCategory && t.Status == ticketStatus && t.CreatedDate >= startDate && t.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            return specification & new DirectSpecification<Ticket>(t => t.Title.ToLower().Contains(text) || t.Description.ToLower().Contains(text) || t.SecondaryDescription.ToLower().Contains(text));
        }
    }
}
