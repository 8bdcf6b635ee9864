/*
 * Creates a ticket from its links, byte codes and texts, then gives it a new identity.
 * ReferenceNumber, ResolvedBy and ResolvedDate are not set here, so they start at 0 and null. The
 * resolution parameter comes before secondaryDescription, the reverse of the property order, so
 * positional callers must follow the signature.
 */
using System;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.TicketAgg
{
    public static class TicketFactory
    {
        public static Ticket CreateTicket(Guid? relationshipManagerId, Guid? assignedToId, Guid? referenceId, byte category, byte mode, byte status, byte priority, byte referenceType,
            string title, string description, string resolution, string secondaryDescription)
        {
            var ticket = new Ticket
            {
                RelationshipManagerId = relationshipManagerId,
                AssignedToId = assignedToId,
                ReferenceId = referenceId,
                Category = category,
                Mode = mode,
                Status = status,
                Priority = priority,
                ReferenceType = referenceType,
                Title = title,
                Description = description,
                Resolution = resolution,
                SecondaryDescription = secondaryDescription
            };

            ticket.GenerateNewIdentity();

            return ticket;
        }
    }
}
