/*
 * An immutable text message: a recipient, a body, delivery status and sending options. A short
 * constructor sets the core seven fields. A longer one chains to it and adds reference, catalyst,
 * retry count and available balance.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    /// <summary>
    /// A short message to a mobile number, and how far its delivery has gone.
    /// </summary>
    public class TextMessage : ValueObject<TextMessage>
    {
        public TextMessage(string recipient, string body, int dlrStatus, int origin, int priority, int category, bool securityCritical)
        {
            Recipient = recipient;
            Body = body;
            DLRStatus = dlrStatus;
            Origin = origin;
            Priority = priority;
            Category = category;
            SecurityCritical = securityCritical;
        }

        /// <summary>
        /// The chained call runs first, then the four extra fields are set. Category follows
        /// securityCritical here but precedes it in the short constructor, so positional callers
        /// must match each list. AvailableBalance defaults to 0m when omitted.
        /// </summary>
        public TextMessage(string recipient, string body, int dlrStatus, string reference, int origin, string catalyst, int priority, int sendRetry, bool securityCritical, int category, decimal availableBalance = 0m)
            : this(recipient, body, dlrStatus, origin, priority, category, securityCritical)
        {
            Reference = reference;
            Catalyst = catalyst;
            SendRetry = sendRetry;
            AvailableBalance = availableBalance;
        }

        /// <summary>
        /// After the short constructor, Reference and Catalyst are null, SendRetry is 0 and
        /// AvailableBalance is 0.
        /// </summary>
        protected TextMessage()
        {
        }

        public string Recipient { get; private set; }

        public string Body { get; private set; }

        public int DLRStatus { get; private set; }

        public int Origin { get; private set; }

        public int Priority { get; private set; }

        public int Category { get; private set; }

        public bool SecurityCritical { get; private set; }

        public string Reference { get; private set; }

        public string Catalyst { get; private set; }

        public int SendRetry { get; private set; }

        public decimal AvailableBalance { get; private set; }
    }
}
