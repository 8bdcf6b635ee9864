/*
 * A ticket entity: optional links to a relationship manager, an assignee and a referenced record,
 * a reference number, byte codes for category, mode, status, priority and reference type, its
 * texts, and who resolved it and when.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.TicketAgg
{
    public class Ticket : Entity
    {
        public Guid? RelationshipManagerId { get; set; }

        public Guid? AssignedToId { get; set; }

        public Guid? ReferenceId { get; set; }

        public int ReferenceNumber { get; set; }

        public byte Category { get; set; }

        public byte Mode { get; set; }

        public byte Status { get; set; }

        public byte Priority { get; set; }

        public byte ReferenceType { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string SecondaryDescription { get; set; }

        public string Resolution { get; set; }

        public string ResolvedBy { get; set; }

        public DateTime? ResolvedDate { get; set; }
    }
}
