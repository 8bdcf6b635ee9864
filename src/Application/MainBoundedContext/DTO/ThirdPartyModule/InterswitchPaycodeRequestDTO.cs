namespace Application.MainBoundedContext.DTO.ThirdPartyModule
{
    /// <summary>
    /// A request to the payment switch for a paycode (a cash-out token), named as the switch names its fields.
    /// </summary>
    public class InterswitchPaycodeRequestDTO
    {
        public string transactionRef { get; set; }

        public string amount { get; set; }

        public string oneTimePin { get; set; }

        public string paymentMethodCode { get; set; }

        public string frontEndPartnerId { get; set; }

        public string codeGenerationChannel { get; set; }

        public string paymentMethodIdentifier { get; set; }

        public string accountType { get; set; }

        public string paymentMethodTypeCode { get; set; }

        public int tokenLifeTimeInMinutes { get; set; }
    }
}
