/*
 * Records one alternate channel transaction as seen in four message formats side by side: the
 * channel's own fields, then ISO8583, WALLET and SPARROW fields.
 */
namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class AlternateChannelLogDTO : BindingModelBase
    {
        public int AlternateChannelType { get; set; }

        public string ChannelMessageTypeIdentification { get; set; }

        public string ChannelPrimaryAccountNumber { get; set; }

        public string ChannelSystemTraceAuditNumber { get; set; }

        public string ChannelRetrievalReferenceNumber { get; set; }

        public decimal ChannelTransactionAmount { get; set; }

        /// <summary>
        /// The ISO8583 and WALLET groups mirror the channel group field for field: message type
        /// identification, primary account number, system trace audit number, retrieval reference
        /// number and amount.
        /// </summary>
        public string ISO8583MessageTypeIdentification { get; set; }

        public string ISO8583PrimaryAccountNumber { get; set; }

        public string ISO8583SystemTraceAuditNumber { get; set; }

        public string ISO8583RetrievalReferenceNumber { get; set; }

        public decimal ISO8583Amount { get; set; }

        public string WALLETMessageTypeIdentification { get; set; }

        public string WALLETPrimaryAccountNumber { get; set; }

        public string WALLETSystemTraceAuditNumber { get; set; }

        public string WALLETRetrievalReferenceNumber { get; set; }

        public decimal WALLETAmount { get; set; }

        /// <summary>
        /// The SPARROW group differs, holding only a message type, card number, SRCIMD value and
        /// amount.
        /// </summary>
        public string SPARROWMessageType { get; set; }

        public string SPARROWCardNumber { get; set; }

        public string SPARROWSRCIMD { get; set; }

        public decimal SPARROWAmount { get; set; }
    }
}
