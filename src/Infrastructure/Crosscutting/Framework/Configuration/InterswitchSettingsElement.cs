/*
 * A plain property bag filled by InterswitchConfigOptions, one property per Interswitch key, with
 * no defaults or validation of its own.
 */
namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The payment switch's endpoints, client credentials, and the values that its requests carry.
    /// </summary>
    public class InterswitchSettingsElement
    {
        /// <summary>
        /// Paycode and Autopay each have their own client id and secret pair.
        /// </summary>
        public string PaycodeClientId { get; set; }

        public string PaycodeClientSecret { get; set; }

        public string PaycodeEndpoint { get; set; }

        public string PaymentMethodCode { get; set; }

        public string FrontEndPartnerId { get; set; }

        public string CodeGenerationChannel { get; set; }

        public string PaymentMethodIdentifier { get; set; }

        public string AccountType { get; set; }

        public string PaymentMethodTypeCode { get; set; }

        /// <summary>
        /// The lifetime is held in whole minutes, exactly as read from the configuration.
        /// </summary>
        public int TokenLifeTimeInMinutes { get; set; }

        /// <summary>
        /// This is an integer flag, not a bool.
        /// </summary>
        public int StripSecurityProtocol { get; set; }

        public string AutopayClientId { get; set; }

        public string AutopayClientSecret { get; set; }

        /// <summary>
        /// Endpoint values are stored as raw strings and are not parsed or checked as URIs here.
        /// </summary>
        public string WalletTransactionsEndpoint { get; set; }

        public string SourceAccountNumber { get; set; }

        public string Currency { get; set; }

        public string TransferToBankProvider { get; set; }

        public string TransferToBankTransactionType { get; set; }

        public string TransferToMpesaProvider { get; set; }

        public string TransferToMpesaTransactionType { get; set; }

        public string ProcessingCode { get; set; }
    }
}
