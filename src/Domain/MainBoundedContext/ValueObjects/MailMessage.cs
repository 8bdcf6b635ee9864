/*
 * An immutable e-mail ready for sending. It holds the addresses, subject and body, plus delivery
 * status, origin, priority, retry count and attachments. All fourteen values come from the one
 * public constructor.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    public class MailMessage : ValueObject<MailMessage>
    {
        public string From { get; private set; }

        public string To { get; private set; }

        /// <summary>
        /// To, CC and Attachments are each a single string. Nothing here splits them into several
        /// entries.
        /// </summary>
        public string CC { get; private set; }

        public string Subject { get; private set; }

        public string Body { get; private set; }

        public bool IsBodyHtml { get; private set; }

        /// <summary>
        /// DLRStatus is a byte, while TextMessage keeps its DLRStatus as an int.
        /// </summary>
        public byte DLRStatus { get; private set; }

        public string Reference { get; private set; }

        public int Origin { get; private set; }

        public string Catalyst { get; private set; }

        public int Priority { get; private set; }

        public int SendRetry { get; private set; }

        public bool SecurityCritical { get; private set; }

        public string Attachments { get; private set; }

        public MailMessage(string from, string to, string cc, string subject, string body, bool isBodyHtml, int dlrStatus, string reference, int origin, string catalyst,
            int priority, int sendRetry, bool securityCritical, string attachments)
        {
            From = from;
            To = to;
            CC = cc;
            Subject = subject;
            Body = body;
            IsBodyHtml = isBodyHtml;
            // The constructor takes an int but stores a byte. In an unchecked context, values
            // outside 0–255 wrap: 256 becomes 0, 300 becomes 44 and -1 becomes 255.
            DLRStatus = (byte)dlrStatus;
            Reference = reference;
            Origin = origin;
            Catalyst = catalyst;
            Priority = priority;
            SendRetry = sendRetry;
            SecurityCritical = securityCritical;
            Attachments = attachments;
        }

        protected MailMessage()
        {
        }
    }
}
