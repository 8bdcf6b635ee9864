using System;

namespace Infrastructure.Crosscutting.Framework.Models
{
    /// <summary>
    /// A message handed to the service broker's queues: which record it concerns, for which mobile line, and its
    /// payload.
    /// </summary>
    public class QueueDTO
    {
        public Guid RecordId { get; set; }

        public string MSISDN { get; set; }

        public string Payload { get; set; }

        public string AppDomainName { get; set; }

        public int AccountAlertTrigger { get; set; }

        public string ApplicationUserName { get; set; }
    }
}
