/*
 * An email alert entity pairing an optional customer id with the MailMessage value it carries.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.EmailAlertAgg
{
    public class EmailAlert : Entity
    {
        public Guid? CustomerId { get; set; }

        public virtual MailMessage MailMessage { get; set; }
    }
}
