namespace Application.MainBoundedContext.DTO.ThirdPartyModule
{
    /// <summary>
    /// A transfer from the society's wallet through the payment switch, named as the switch names its fields.
    /// </summary>
    public class InterswitchTransactionRequestDTO
    {
        public string reference { get; set; }

        public string amount { get; set; }

        public string narration { get; set; }

        public string receiverAccount { get; set; }

        public string receiverName { get; set; }

        public string walletAccount { get; set; }

        public string currency { get; set; }

        public string provider { get; set; }

        public string transactionType { get; set; }

        public string processingCode { get; set; }
    }
}
