/*
 * A text alert entity: optional customer and branch ids, the TextMessage value it carries and an
 * integer message category.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.TextAlertAgg
{
    public class TextAlert : Entity
    {
        public Guid? CustomerId { get; set; }

        public Guid? BranchId { get; set; }

        public virtual TextMessage TextMessage { get; set; }

        public int MessageCategory { get; set; }
    }
}
