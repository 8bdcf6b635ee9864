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
    }
}
