/*
 * Sends signed JSON requests to a payment gateway to generate paycodes, make bank and
 * mobile-wallet transfers, list providers and query transaction status. Each public method reads
 * settings for the given ServiceHeader from the injected options and writes the fixed fields onto
 * the caller's request DTO. It then serializes that DTO to UTF-8 JSON and passes it to one of
 * three private senders: Get, Post or PostPaycode. Each sender forces TLS 1.2 for the whole
 * process, builds a SHA-512 signature from the HTTP method, the URL-encoded endpoint, a Unix
 * timestamp, a nonce and the client credentials, and sets the matching headers. Only a 200
 * response with a non-blank body is deserialized; other responses give null, and HTTP error
 * responses surface as InvalidOperationException carrying the server's body text.
 */
namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using Application.MainBoundedContext.DTO.ThirdPartyModule;
    using Infrastructure.Crosscutting.Framework.Configuration;
    using Infrastructure.Crosscutting.Framework.Extensions;
    using Infrastructure.Crosscutting.Framework.Utils;
    using Newtonsoft.Json;

    public class InterswitchAppService : IInterswitchAppService
    {
        /// <summary>
        /// Source of gateway settings. Each method calls the settings lookup once per value it
        /// reads, so one public call does many lookups with the same header.
        /// </summary>
        private readonly IInterswitchConfigOptions _interswitchConfigOptions;

        /// <summary>
        /// The null check makes construction fail at once rather than on the first request.
        /// </summary>
        public InterswitchAppService(IInterswitchConfigOptions interswitchConfigOptions)
        {
            if (interswitchConfigOptions == null)
            {
                throw new ArgumentNullException("interswitchConfigOptions");
            }
            this._interswitchConfigOptions = interswitchConfigOptions;
        }

        /// <summary>
        /// Generates a paycode. Fixed settings are stamped onto the request, it is signed with
        /// transactionRef as the nonce, and it is posted with PostPaycode. The result is null
        /// unless the response is 200 with a non-blank body.
        /// </summary>
        public InterswitchPaycodeResponseDTO GenerateInterswitchPaycode(InterswitchPaycodeRequestDTO interswitchPaycodeRequestDTO, ServiceHeader serviceHeader)
        {
            /////Intialize configuration parameters/////
            var paycodeClientId = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).PaycodeClientId;
            var paycodeClientSecret = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).PaycodeClientSecret;
            var paycodeEndpoint = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).PaycodeEndpoint;
            var paymentMethodCode = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).PaymentMethodCode;
            var frontEndPartnerId = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).FrontEndPartnerId;
            var codeGenerationChannel = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).CodeGenerationChannel;
            var paymentMethodIdentifier = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).PaymentMethodIdentifier;
            var accountType = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).AccountType;
            var paymentMethodTypeCode = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).PaymentMethodTypeCode;
            var tokenLifeTimeInMinutes = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).TokenLifeTimeInMinutes;
            var stripSecurityProtocol = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).StripSecurityProtocol;

            /////Overridde configuration parameters/////
            interswitchPaycodeRequestDTO.paymentMethodCode = paymentMethodCode;
            // These assignments overwrite the caller's DTO in place, so any values the caller set
            // for these fields are discarded. Only the remaining fields, such as transactionRef,
            // come from the caller.
            interswitchPaycodeRequestDTO.frontEndPartnerId = frontEndPartnerId;
            interswitchPaycodeRequestDTO.codeGenerationChannel = codeGenerationChannel;
            interswitchPaycodeRequestDTO.paymentMethodIdentifier = paymentMethodIdentifier;
            interswitchPaycodeRequestDTO.accountType = accountType;
            interswitchPaycodeRequestDTO.paymentMethodTypeCode = paymentMethodTypeCode;
            interswitchPaycodeRequestDTO.tokenLifeTimeInMinutes = tokenLifeTimeInMinutes;

            ///////Post Request////
            var result = PostPaycode(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(interswitchPaycodeRequestDTO)), paycodeClientId,
                paycodeClientSecret, $"{interswitchPaycodeRequestDTO.transactionRef}", paycodeEndpoint, stripSecurityProtocol == 1);

            // PostPaycode has already turned HTTP error statuses into exceptions. So any other
            // non-200 status that reaches this point, such as 202, is not parsed and gives null. A
            // StripSecurityProtocol setting of exactly 1 selects the http form of the signed URL;
            // 0 or any other value keeps the original URL.
            if (result.StatusCode == HttpStatusCode.OK)
            {
                using (var stream = result.GetResponseStream())
                {
                    using (var streamReader = new StreamReader(stream, new UTF8Encoding()))
                    {
                        var sresult = streamReader.ReadToEnd();
                        // A blank body gives null instead of deserializing nothing. A malformed
                        // body makes the JSON deserializer throw.
                        if (!string.IsNullOrWhiteSpace(sresult))
                        {
                            return JsonConvert.DeserializeObject<InterswitchPaycodeResponseDTO>(sresult);
                        }
                        return null;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Transfers to a bank account from the configured source wallet. The provider and
        /// transaction type come from the bank-transfer settings; the other stamped fields are
        /// shared with the mobile-wallet transfer.
        /// </summary>
        public InterswitchTransactionResponseDTO InterswitchTransferToBank(InterswitchTransactionRequestDTO interswitchTransactionRequestDTO, ServiceHeader serviceHeader)
        {
            /////Intialize configuration parameters/////
            var autopayClientId = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).AutopayClientId;
            var autopayClientSecret = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).AutopayClientSecret;
            var walletTransactionsEndpoint = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).WalletTransactionsEndpoint;
            var sourceAccountNumber = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).SourceAccountNumber;
            var currency = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).Currency;
            var provider = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).TransferToBankProvider;
            var transactionType = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).TransferToBankTransactionType;
            var processingCode = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).ProcessingCode;

            /////Overridde configuration parameters/////
            interswitchTransactionRequestDTO.processingCode = processingCode;
            // The walletAccount field is forced to the configured source account. That same
            // account number is also signed in Post, so the body and the signature agree.
            interswitchTransactionRequestDTO.currency = currency;
            interswitchTransactionRequestDTO.provider = provider;
            interswitchTransactionRequestDTO.transactionType = transactionType;
            interswitchTransactionRequestDTO.walletAccount = sourceAccountNumber;
            // Serialization happens after the overrides, so the JSON body carries the configured
            // values and not the caller's.
            var requestJsonString = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(interswitchTransactionRequestDTO));
            // The amount string is parsed only to feed the signature. If it is null or unparsable,
            // TryParse leaves 0 and 0 is signed, while the body still holds the original string.
            // For example, "250" parses to 250 and is signed as 250.
            var _ = decimal.TryParse(interswitchTransactionRequestDTO.amount, out decimal parsedTransactionAmount);

            ///////Post Request////
            var result = Post(requestJsonString, autopayClientId, autopayClientSecret, sourceAccountNumber, interswitchTransactionRequestDTO.reference,
                walletTransactionsEndpoint, parsedTransactionAmount);

            // The preceding Post used the DTO's reference as its nonce, so a reference must be
            // supplied for the signature and Nonce header to carry a value. Only a 200 response
            // with a non-blank body is parsed.
            if (result.StatusCode == HttpStatusCode.OK)
            {
                using (var stream = result.GetResponseStream())
                {
                    using (var streamReader = new StreamReader(stream, new UTF8Encoding()))
                    {
                        var sresult = streamReader.ReadToEnd();
                        if (!string.IsNullOrWhiteSpace(sresult))
                        {
                            return JsonConvert.DeserializeObject<InterswitchTransactionResponseDTO>(sresult);
                        }
                        return null;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same flow as the bank transfer, but the provider and transaction type come from the
        /// mobile-wallet transfer settings. Endpoint, credentials, currency and processing code are
        /// shared.
        /// </summary>
        public InterswitchTransactionResponseDTO InterswitchTransferToMpesa(InterswitchTransactionRequestDTO interswitchTransactionRequestDTO, ServiceHeader serviceHeader)
        {/////Intialize configuration parameters/////
            var autopayClientId = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).AutopayClientId;
            var autopayClientSecret = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).AutopayClientSecret;
            var walletTransactionsEndpoint = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).WalletTransactionsEndpoint;
            var sourceAccountNumber = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).SourceAccountNumber;
            var currency = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).Currency;
            var provider = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).TransferToMpesaProvider;
            var transactionType = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).TransferToMpesaTransactionType;
            var processingCode = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).ProcessingCode;

            /////Overridde configuration parameters/////
            interswitchTransactionRequestDTO.processingCode = processingCode;
            interswitchTransactionRequestDTO.currency = currency;
            interswitchTransactionRequestDTO.provider = provider;
            interswitchTransactionRequestDTO.transactionType = transactionType;
            interswitchTransactionRequestDTO.walletAccount = sourceAccountNumber;
            // Serialized after the overrides so the body matches the configured provider and
            // source account.
            var requestJsonString = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(interswitchTransactionRequestDTO));
            // If parsing fails, 0 is signed while the body keeps the caller's amount string.
            var _ = decimal.TryParse(interswitchTransactionRequestDTO.amount, out decimal parsedTransactionAmount);

            ///////Post Request////
            var result = Post(requestJsonString, autopayClientId, autopayClientSecret, sourceAccountNumber, interswitchTransactionRequestDTO.reference,
                walletTransactionsEndpoint, parsedTransactionAmount);

            // As with the bank transfer, a non-200 status or a blank body gives null.
            if (result.StatusCode == HttpStatusCode.OK)
            {
                using (var stream = result.GetResponseStream())
                {
                    using (var streamReader = new StreamReader(stream, new UTF8Encoding()))
                    {
                        var sresult = streamReader.ReadToEnd();
                        if (!string.IsNullOrWhiteSpace(sresult))
                        {
                            return JsonConvert.DeserializeObject<InterswitchTransactionResponseDTO>(sresult);
                        }
                        return null;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Lists the providers from the wallet transactions endpoint and keeps only those in the
        /// BANK category. A GET with no body is used, so only the endpoint, nonce and credentials
        /// are signed.
        /// </summary>
        public List<InterswitchProviderDTO> FindInterswitchWalletProviders(ServiceHeader serviceHeader)
        {
            /////Intialize configuration parameters/////
            var autopayClientId = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).AutopayClientId;
            var autopayClientSecret = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).AutopayClientSecret;
            var walletTransactionsEndpoint = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).WalletTransactionsEndpoint;
            // No caller reference exists for a lookup, so a fresh GUID in "N" format (32 hex
            // digits, no hyphens) serves as the nonce.
            var nonce = Guid.NewGuid().ToString("N");

            ///////Get Request////
            var result = Get(autopayClientId, autopayClientSecret, nonce, walletTransactionsEndpoint);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                using (var stream = result.GetResponseStream())
                {
                    using (var streamReader = new StreamReader(stream, new UTF8Encoding()))
                    {
                        var sresult = streamReader.ReadToEnd();
                        if (!string.IsNullOrWhiteSpace(sresult))
                        {
                            var results = JsonConvert.DeserializeObject<InterswitchProviderRootDTO>(sresult);
                            // A missing result or an empty provider list gives null.
                            if (results != null && results.providers.Any())
                            {
                                // The category match ignores case, so "bank" and "Bank" also
                                // match. If providers exist but none is in BANK, the result is an
                                // empty list, not null.
                                return results.providers.Where(x => x.category.Equals("BANK", StringComparison.OrdinalIgnoreCase)).ToList();
                            }
                        }
                        return null;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up one transaction by appending its reference to the wallet transactions endpoint.
        /// For an endpoint E and a reference R, the request and the signature both use E/R.
        /// </summary>
        public InterswitchTransactionDTO FindInterswitchTransactionStatus(string transactionReference, ServiceHeader serviceHeader)
        {
            /////Intialize configuration parameters/////
            var autopayClientId = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).AutopayClientId;
            var autopayClientSecret = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).AutopayClientSecret;
            // The reference is appended unchanged, so the full URL including the reference is what
            // gets URL-encoded and signed in Get.
            var walletTransactionsEndpoint = this._interswitchConfigOptions.GetInterswitchSettings(serviceHeader).WalletTransactionsEndpoint + "/" + transactionReference;
            // Each status query uses a new random nonce, since the reference is already part of
            // the URL.
            var nonce = Guid.NewGuid().ToString("N");

            ///////Get Request////
            var result = Get(autopayClientId, autopayClientSecret, nonce, walletTransactionsEndpoint);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                using (var stream = result.GetResponseStream())
                {
                    using (var streamReader = new StreamReader(stream, new UTF8Encoding()))
                    {
                        var sresult = streamReader.ReadToEnd();
                        if (!string.IsNullOrWhiteSpace(sresult))
                        {
                            var results = JsonConvert.DeserializeObject<InterswitchTransactionQueryStatusDTO>(sresult);
                            // The body is returned only when it contains a transaction object. If
                            // the response has no transaction, the result is null.
                            if (results != null && results.transaction!=null)
                            {
                                return results.transaction;
                            }
                        }
                        return null;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Issues a signed GET and returns the raw response. The caller must read and check its
        /// status. The signature input is "GET&amp;" + encoded endpoint + "&amp;" + timestamp +
        /// "&amp;" + nonce + "&amp;" + clientId + "&amp;" + clientSecret, hashed with the
        /// SHA512Hash extension.
        /// </summary>
        private static HttpWebResponse Get(string clientId, string clientSecret, string nonce, string endpoint)
        {
            try
            {
                // SecurityProtocol is static, so this assignment limits every later
                // ServicePointManager-based connection in the process to TLS 1.2, not just this
                // request.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                var request = WebRequest.Create(endpoint) as HttpWebRequest;

                // WebRequest.Create returns a non-HTTP request type for other URI schemes, so the
                // cast gives null and the request is rejected here.
                if (request == null)
                {
                    throw new NullReferenceException("Request is not a HTTP request");
                }

                ///////Get Token////
                var timestamp = DateTime.UtcNow.ConvertToUnixTimestamp();
                // The timestamp and nonce placed in the signature are the same values later sent
                // in the Timestamp and Nonce headers.
                var encodedUrl = WebUtility.UrlEncode(endpoint);
                var rawSignatureCipher = $"GET&{encodedUrl}&{timestamp}&{nonce}&{clientId}&{clientSecret}";
                var rawSignature = rawSignatureCipher.SHA512Hash();

                ///////Set Headers////
                request.Headers.Clear();
                request.Headers.Add($"20", "application/json");
                request.Headers.Add("Nonce", nonce);
                request.Headers.Add("SignatureMethod", "SHA512");
                request.Headers.Add("Signature", rawSignature);
                request.Headers.Add("Timestamp", timestamp.ToString());
                request.Method = "GET";
                request.ContentType = "application/json";
                request.KeepAlive = true;
                // The Authorization value is a fixed scheme prefix followed by the clientId passed
                // through the Base64Encode extension. The secret is used only inside the
                // signature.
                request.Headers.Add("Authorization", "InterswitchAuth " + clientId.Base64Encode());

                // GetResponse throws a WebException for 4xx and 5xx statuses, so those never
                // return here and are handled below.
                var resp = request.GetResponse() as HttpWebResponse;
                return resp;
            }
            catch (WebException ex)
            {
                // When the server answered with an error status, its body text becomes the message
                // of an InvalidOperationException. Transport failures such as timeouts or name
                // resolution errors have no response and are rethrown unchanged.
                if (ex.Response != null && ex.Status == WebExceptionStatus.ProtocolError)
                {
                    using (var stream = ex.Response.GetResponseStream())
                    {
                        using (var reader = new StreamReader(stream))
                        {
                            throw new InvalidOperationException(reader.ReadToEnd());
                        }
                    }
                }

                throw;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Signed POST for wallet transfers. The signature input extends the GET layout with
        /// "&amp;" + nonce + "&amp;" + sourceAccountNumber + "&amp;" + transactionAmount, so the
        /// nonce appears twice. For an amount of 250 the string ends with "&amp;250".
        /// </summary>
        private static HttpWebResponse Post(byte[] buffer, string clientId, string clientSecret, string sourceAccountNumber, string nonce,
            string endpoint, decimal transactionAmount)
        {
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                
                var request = WebRequest.Create(endpoint) as HttpWebRequest;

                if (request == null)
                {
                    throw new NullReferenceException("request is not a HTTP request");
                }

                ///////Get Token////
                var timestamp = DateTime.UtcNow.ConvertToUnixTimestamp();
                var encodedUrl = WebUtility.UrlEncode(endpoint);
                // transactionAmount is formatted by string interpolation with the current
                // culture's decimal formatting. A parsed amount of 0 signs as "0".
                var rawSignatureCipher = $"POST&{encodedUrl}&{timestamp}&{nonce}&{clientId}&{clientSecret}&{nonce}&{sourceAccountNumber}&{transactionAmount}";
                
                var rawSignature = rawSignatureCipher.SHA512Hash();

                ///////Set Headers////
                request.Headers.Clear();
                request.Headers.Add($"20", "application/json");
                request.Headers.Add("Nonce", nonce);
                request.Headers.Add("SignatureMethod", "SHA512");
                // The signature header carries the hash of the extended string above, so the
                // account and amount sent in the body must match what was signed.
                request.Headers.Add("Signature", rawSignature);
                request.Headers.Add("Timestamp", timestamp.ToString());
                request.Method = "POST";
                request.ContentType = "application/json";
                request.KeepAlive = true;
                request.Headers.Add("Authorization", "InterswitchAuth " + clientId.Base64Encode());

                // Headers and Method must all be set before GetRequestStream, because
                // HttpWebRequest rejects header changes once the request stream has been obtained.
                // The body is written and the stream closed before GetResponse is called.
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(buffer, 0, buffer.Length);
                    stream.Close();
                }

                var resp = request.GetResponse() as HttpWebResponse;
                return resp;
            }
            catch (WebException ex)
            {
                // Error statuses with a response body become an InvalidOperationException holding
                // that body. Other WebExceptions propagate as they are.
                if (ex.Response != null && ex.Status == WebExceptionStatus.ProtocolError)
                {
                    using (var stream = ex.Response.GetResponseStream())
                    {
                        using (var reader = new StreamReader(stream))
                        {
                            throw new InvalidOperationException(reader.ReadToEnd());
                        }
                    }
                }

                throw;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Signed POST for paycodes. The signature uses the GET layout with POST and no account or
        /// amount fields. The nonce is the transaction reference supplied by the caller.
        /// </summary>
        private static HttpWebResponse PostPaycode(byte[] buffer, string clientId, string clientSecret, string nonce, string endpoint,
            bool stripSecurityProtocol)
        {
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                var request = WebRequest.Create(endpoint) as HttpWebRequest;

                if (request == null)
                {
                    throw new NullReferenceException("request is not a HTTP request");
                }

                ///////Get Token////
                var timestamp = DateTime.UtcNow.ConvertToUnixTimestamp();
                var encodedUrl = WebUtility.UrlEncode(endpoint);
                // When the flag is set, every "https" in the endpoint is replaced with "http"
                // before encoding, but only for the signature. The request itself still goes to
                // the original endpoint. For example, an endpoint starting "https:" is signed as
                // starting "http:".
                if (stripSecurityProtocol)
                {
                    encodedUrl = WebUtility.UrlEncode(endpoint.Replace("https", "http"));
                }
                // Only the signed URL changes with the flag. The timestamp, nonce and credentials
                // are the same values sent in the headers.
                var rawSignatureCipher = $"POST&{encodedUrl}&{timestamp}&{nonce}&{clientId}&{clientSecret}";
                var rawSignature = rawSignatureCipher.SHA512Hash();

                ///////Set Headers////
                request.Headers.Clear();
                request.Headers.Add($"20", "application/json");
                request.Headers.Add("Nonce", nonce);
                request.Headers.Add("SignatureMethod", "SHA512");
                request.Headers.Add("Signature", rawSignature);
                request.Headers.Add("Timestamp", timestamp.ToString());
                request.Method = "POST";
                request.ContentType = "application/json";
                request.KeepAlive = true;
                request.Headers.Add("Authorization", "InterswitchAuth " + clientId.Base64Encode());

                // The body is written after all headers are set and before GetResponse, in the
                // same order Post requires.
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(buffer, 0, buffer.Length);
                    stream.Close();
                }

                var resp = request.GetResponse() as HttpWebResponse;
                return resp;
            }
            catch (WebException ex)
            {
                // An HTTP error with a response body becomes an InvalidOperationException whose
                // message is that body. Any other failure is rethrown.
                if (ex.Response != null && ex.Status == WebExceptionStatus.ProtocolError)
                {
                    using (var stream = ex.Response.GetResponseStream())
                    {
                        using (var reader = new StreamReader(stream))
                        {
                            throw new InvalidOperationException(reader.ReadToEnd());
                        }
                    }
                }

                throw;
            }
            catch
            {
                throw;
            }
        }
    }
}
