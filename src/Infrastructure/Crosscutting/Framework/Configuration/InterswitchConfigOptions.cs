/*
 * Builds one payment switch settings object per call, with every value taken from its own
 * Interswitch-prefixed appSettings key through SettingsReader. No key has a fallback here, so an
 * absent string is whatever Read returns and the two integers are whatever ReadInt gives without a
 * default. The object is created fresh each time and nothing is cached.
 */
using Infrastructure.Crosscutting.Framework.Utils;

namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// Reads the payment switch's settings from appSettings, one key "Interswitch.&lt;Setting&gt;" for each setting.
    /// </summary>
    public class InterswitchConfigOptions : IInterswitchConfigOptions
    {
        /// <summary>
        /// The header parameter is not read, so all callers share one configuration. Each key is
        /// the property name with the Interswitch. prefix, so adding a property to the settings
        /// element also needs a matching assignment here and a key in the configuration file.
        /// </summary>
        public InterswitchSettingsElement GetInterswitchSettings(ServiceHeader serviceHeader)
        {
            return new InterswitchSettingsElement
            {
                PaycodeClientId = SettingsReader.Read("Interswitch.PaycodeClientId"),
                PaycodeClientSecret = SettingsReader.Read("Interswitch.PaycodeClientSecret"),
                PaycodeEndpoint = SettingsReader.Read("Interswitch.PaycodeEndpoint"),
                PaymentMethodCode = SettingsReader.Read("Interswitch.PaymentMethodCode"),
                FrontEndPartnerId = SettingsReader.Read("Interswitch.FrontEndPartnerId"),
                CodeGenerationChannel = SettingsReader.Read("Interswitch.CodeGenerationChannel"),
                PaymentMethodIdentifier = SettingsReader.Read("Interswitch.PaymentMethodIdentifier"),
                AccountType = SettingsReader.Read("Interswitch.AccountType"),
                PaymentMethodTypeCode = SettingsReader.Read("Interswitch.PaymentMethodTypeCode"),
                TokenLifeTimeInMinutes = SettingsReader.ReadInt("Interswitch.TokenLifeTimeInMinutes"),
                StripSecurityProtocol = SettingsReader.ReadInt("Interswitch.StripSecurityProtocol"),
                AutopayClientId = SettingsReader.Read("Interswitch.AutopayClientId"),
                AutopayClientSecret = SettingsReader.Read("Interswitch.AutopayClientSecret"),
                WalletTransactionsEndpoint = SettingsReader.Read("Interswitch.WalletTransactionsEndpoint"),
                SourceAccountNumber = SettingsReader.Read("Interswitch.SourceAccountNumber"),
                Currency = SettingsReader.Read("Interswitch.Currency"),
                TransferToBankProvider = SettingsReader.Read("Interswitch.TransferToBankProvider"),
                TransferToBankTransactionType = SettingsReader.Read("Interswitch.TransferToBankTransactionType"),
                TransferToMpesaProvider = SettingsReader.Read("Interswitch.TransferToMpesaProvider"),
                TransferToMpesaTransactionType = SettingsReader.Read("Interswitch.TransferToMpesaTransactionType"),
                ProcessingCode = SettingsReader.Read("Interswitch.ProcessingCode")
            };
        }
    }
}
