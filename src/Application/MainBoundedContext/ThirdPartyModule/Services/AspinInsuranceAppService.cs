/*
 * Calls a remote insurance partner's REST API to list products, register and update customers, buy
 * and cancel policies, post payments, and raise claims and claim callbacks. Every public method
 * follows the same path. It reads the host without the ServiceHeader and reads the partner GUID
 * and credentials with it, then gets a fresh password-grant token from GetAccessToken. It then
 * calls Send with a JSON body and the bearer token, and uses Json.NET to deserialize the body of a
 * 200 reply. No token is kept between calls, so each operation costs two HTTP round trips: one for
 * the token and one for the request.
 */
using Application.MainBoundedContext.DTO.BancassuranceModule;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    /// <summary>
    /// The only instance state is the settings source; hosts, credentials, tokens and responses all
    /// live in locals of each call.
    /// </summary>
    public class AspinInsuranceAppService : IAspinInsuranceAppService
    {
        /// <summary>
        /// Source of the host, partner GUID, user credentials and OAuth client credentials, read
        /// again on every public call rather than captured at construction.
        /// </summary>
        private readonly IAspinInsuranceConfigOptions _aspinInsuranceConfigOptions;

        public AspinInsuranceAppService(IAspinInsuranceConfigOptions aspinInsuranceConfigOptions)
        {
            // Rejects a null settings source up front so every later method can dereference the
            // field without checking.
            if (aspinInsuranceConfigOptions == null) throw new ArgumentNullException("aspinInsuranceConfigOptions");
            _aspinInsuranceConfigOptions = aspinInsuranceConfigOptions;
        }

        public List<InsurancePremiumAPIDTO> FindInsuranceProducts(ServiceHeader serviceHeader)
        {
            // Host is read from the settings items without the ServiceHeader, whereas the values
            // below are looked up per header, with GetAspinInsuranceSettings called once for each
            // value.
            var host = _aspinInsuranceConfigOptions.GetAspinInsuranceSettingsItems().Host;
            var partnerGuid = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).PartnerGuid;

            var username = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Username;
            var password = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Password;

            var clientId = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientID;
            var clientSecret = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientSecret;

            // GetAccessToken hands back an AccessToken with a null access_token when the token
            // endpoint replies with a non-200 success code, so this check turns that case into the
            // null return at the end of the method.
            var accessToken = GetAccessToken(host, username, password, clientId, clientSecret, serviceHeader);
            if (accessToken != null
                    && !String.IsNullOrWhiteSpace(accessToken.access_token))
            {
                
                // The empty buffer is never written because Send skips the request body for GET,
                // and the partner GUID travels in the query string.
                var httpWebResponse = Send(new byte[] { }, host + "/api/products?partner=" + partnerGuid, accessToken.access_token, "GET");
                // HttpWebRequest throws for 4xx and 5xx statuses, so those reach the caller as
                // InvalidOperationException from Send. This check only screens out other non-error
                // codes such as 201 or 204, which fall through to return null.
                if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = httpWebResponse.GetResponseStream())
                    {
                        // The body is decoded as UTF-8 regardless of any charset in the response
                        // headers.
                        using (var streamReader1 = new StreamReader(streamReader, new UTF8Encoding()))
                        {
                            var result = streamReader1.ReadToEnd();

                            // Each product in the response carries its own premiums list.
                            var insuranceProductAPIDTOs = JsonConvert.DeserializeObject<List<InsuranceProductAPIDTO>>(result);

                            if (insuranceProductAPIDTOs != null && insuranceProductAPIDTOs.Any())
                            {
                                // SelectMany flattens every product's premiums into one list: two
                                // products with three and zero premiums give three entries.
                                var insurancePremiumAPIDTOs = insuranceProductAPIDTOs.SelectMany(x => x.premiums).ToList();
                                if (insurancePremiumAPIDTOs != null && insurancePremiumAPIDTOs.Any())
                                {
                                    insurancePremiumAPIDTOs.ForEach(insurancePremiumAPIDTO =>
                                    {
                                        // Each premium is matched back to its parent product by
                                        // comparing product.guid with premium.product_guid. If
                                        // several products share a guid, the first one in the
                                        // response wins.
                                        var insuranceProductAPIDTO = insuranceProductAPIDTOs.FirstOrDefault(x => x.guid == insurancePremiumAPIDTO.product_guid);
                                        if (insuranceProductAPIDTO != null)
                                        {
                                            // The premium is handed to CopyFrom together with its
                                            // matched product; a premium whose product_guid
                                            // matches no product is returned exactly as
                                            // deserialized.
                                            insurancePremiumAPIDTO.CopyFrom(insuranceProductAPIDTO);
                                        }
                                    });

                                    // Returns the deserialized premium objects themselves, after
                                    // CopyFrom has been applied. An empty product list, or
                                    // products that have no premiums, gives null rather than an
                                    // empty list.
                                    return insurancePremiumAPIDTOs;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        public InsuranceClientAPIDTO RegisterCustomer(InsuranceClientDTO insuranceClientDTO, ServiceHeader serviceHeader)
        {
            var host = _aspinInsuranceConfigOptions.GetAspinInsuranceSettingsItems().Host;
            var partnerGuid = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).PartnerGuid;

            var username = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Username;
            var password = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Password;

            var clientId = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientID;
            var clientSecret = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientSecret;

            var accessToken = GetAccessToken(host, username, password, clientId, clientSecret, serviceHeader);
            if (accessToken != null
                    && !String.IsNullOrWhiteSpace(accessToken.access_token))
            {
                // The MSISDN is sent as both mobile and phone, and OtherNames becomes lastName.
                // The date of birth is cut to a yyyy-MM-dd string, so the time of day is dropped,
                // and the local Id is sent as authId with the fixed authType ApiClient. Here the
                // partner GUID is put in the body, not in the query string.
                var httpWebResponse = Send(
                        Encoding.UTF8.GetBytes(
                            JsonConvert.SerializeObject(
                                new
                                {
                                    mobile = insuranceClientDTO.MSISDN,
                                    firstName = insuranceClientDTO.FirstName,
                                    lastName = insuranceClientDTO.OtherNames,
                                    partner = partnerGuid,
                                    langCode = "en",
                                    nationalId = insuranceClientDTO.IdentificationNumber,
                                    phone = insuranceClientDTO.MSISDN,
                                    name = insuranceClientDTO.FullName,
                                    dob = insuranceClientDTO.DateOfBirth.ToString("yyyy-MM-dd"),
                                    authId = insuranceClientDTO.Id.ToString(),
                                    authType = "ApiClient"
                                }
                                )
                            ), 
                    host + "/api/customers", accessToken.access_token, "POST");

                // Only a 200 is read. A JSON null body deserializes to null, which callers cannot
                // tell apart from the failure return below.
                if(httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = httpWebResponse.GetResponseStream())
                    {
                        using (var streamReader1 = new StreamReader(streamReader, new UTF8Encoding()))
                        {
                            var result = streamReader1.ReadToEnd();
                            return JsonConvert.DeserializeObject<InsuranceClientAPIDTO>(result);
                        }
                    }
                }
            }
            return null;
        }

        public InsuranceClientAPIDTO UpdateCustomer(InsuranceClientDTO insuranceClientDTO, ServiceHeader serviceHeader)
        {
            // The same settings are read as in RegisterCustomer, only in a different order; the
            // order has no effect because each read is independent.
            var host = _aspinInsuranceConfigOptions.GetAspinInsuranceSettingsItems().Host;

            var username = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Username;
            var password = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Password;

            var partnerGuid = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).PartnerGuid;

            var clientId = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientID;
            var clientSecret = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientSecret;

            var accessToken = GetAccessToken(host, username, password, clientId, clientSecret, serviceHeader);
            if (accessToken != null
                    && !String.IsNullOrWhiteSpace(accessToken.access_token))
            {
                // Unlike RegisterCustomer, the customer is addressed by ThirdPartyReference in the
                // path and sent with PUT. The body omits authId, authType and lastName, and sends
                // FullName as both name and fullName.
                var httpWebResponse = Send(
                        Encoding.UTF8.GetBytes(
                            JsonConvert.SerializeObject(
                                new
                                {
                                    name = insuranceClientDTO.FullName,
                                    phone = insuranceClientDTO.MSISDN,
                                    firstName = insuranceClientDTO.FirstName,
                                    partner = partnerGuid,
                                    langCode = "en",
                                    nationalId = insuranceClientDTO.IdentificationNumber,
                                    mobile = insuranceClientDTO.MSISDN,
                                    fullName = insuranceClientDTO.FullName,
                                    dob = insuranceClientDTO.DateOfBirth.ToString("yyyy-MM-dd")
                                }
                            )
                        ),
                    host + "/api/customers/" + insuranceClientDTO.ThirdPartyReference + "?partner=" + partnerGuid, accessToken.access_token, "PUT");

                if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = httpWebResponse.GetResponseStream())
                    {
                        using (var streamReader1 = new StreamReader(streamReader, new UTF8Encoding()))
                        {
                            var result = streamReader1.ReadToEnd();
                            // The updated customer is deserialized into the same DTO type that
                            // RegisterCustomer returns.
                            return JsonConvert.DeserializeObject<InsuranceClientAPIDTO>(result);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// amountIncents is passed through untouched as the JSON string amount, so the caller
        /// decides its format and no parsing or rounding happens here.
        /// </summary>
        public InsurancePolicyAPIDTO PurchasePolicy(string amountIncents, string channel, string msisdn, string productCode, ServiceHeader serviceHeader)
        {
            var host = _aspinInsuranceConfigOptions.GetAspinInsuranceSettingsItems().Host;

            var username = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Username;
            var password = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Password;

            var partnerGuid = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).PartnerGuid;

            var clientId = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientID;
            var clientSecret = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientSecret;

            var accessToken = GetAccessToken(host, username, password, clientId, clientSecret, serviceHeader);
            if (accessToken != null
                    && !String.IsNullOrWhiteSpace(accessToken.access_token))
            {
                // Keys here are snake_case or plain lower case: productCode goes out as
                // product_code, and msisdn and channel keep their names.
                var httpWebResponse = Send(
                        Encoding.UTF8.GetBytes(
                            JsonConvert.SerializeObject(
                                new
                                {
                                    amount = amountIncents,
                                    channel = channel,
                                    msisdn = msisdn,
                                    product_code = productCode
                                }
                            )
                        ),
                    host + "/api/products/buy?partner=" + partnerGuid, accessToken.access_token, "POST");

                if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = httpWebResponse.GetResponseStream())
                    {
                        using (var streamReader1 = new StreamReader(streamReader, new UTF8Encoding()))
                        {
                            var result = streamReader1.ReadToEnd();
                            // The buy response wraps the policy in a root object. Only its policy
                            // member is returned, and a null root (a JSON null body) yields null.
                            var insurancePolicyRootAPIDTO = JsonConvert.DeserializeObject<InsurancePolicyRootAPIDTO>(result);

                            if (insurancePolicyRootAPIDTO != null)
                            {
                                return insurancePolicyRootAPIDTO.policy;
                            }
                        }
                    }
                }
            }
            return null;
        }

        public bool CancelPolicy(string thirdPartyReference, ServiceHeader serviceHeader)
        {
            var host = _aspinInsuranceConfigOptions.GetAspinInsuranceSettingsItems().Host;

            var username = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Username;
            var password = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Password;

            var partnerGuid = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).PartnerGuid;

            var clientId = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientID;
            var clientSecret = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientSecret;

            var accessToken = GetAccessToken(host, username, password, clientId, clientSecret, serviceHeader);
            if (accessToken != null
                    && !String.IsNullOrWhiteSpace(accessToken.access_token))
            {
                // This is the only call that disposes the response through a using block, because
                // nothing is read from it. DELETE carries no body, and the partner GUID rides in
                // the query string after the policy reference.
                using (var httpWebResponse = Send(new byte[] { }, host + "/api/policies/" + thirdPartyReference + "?partner=" + partnerGuid, accessToken.access_token, "DELETE"))
                {
                    // True only for exactly 200. A non-error code such as 204 returns false, while
                    // error statuses throw InvalidOperationException from Send instead of
                    // returning false.
                    if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public InsurancePaymentAPIDTO AddPolicyPayment(InsurancePaymentDTO insurancePaymentDTO, ServiceHeader serviceHeader)
        {
            var host = _aspinInsuranceConfigOptions.GetAspinInsuranceSettingsItems().Host;

            var username = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Username;
            var password = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Password;

            var partnerGuid = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).PartnerGuid;

            var clientId = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientID;
            var clientSecret = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientSecret;

            var accessToken = GetAccessToken(host, username, password, clientId, clientSecret, serviceHeader);
            if (accessToken != null
                    && !String.IsNullOrWhiteSpace(accessToken.access_token))
            {
                // externalReference ties the payment to the policy's third-party reference, and
                // MNOReference is sent as mnoTransactionNumber. paymentStatus is always the fixed
                // text Succeeded, and paymentDate keeps only the date part of CreatedDate.
                var httpWebResponse = Send(
                        Encoding.UTF8.GetBytes(
                            JsonConvert.SerializeObject(
                                new
                                {
                                    externalReference = insurancePaymentDTO.InsurancePolicyThirdPartyReference,
                                    amount = string.Format("{0}", decimal.Truncate(insurancePaymentDTO.AmountInCents)),
                                    mnoTransactionNumber = insurancePaymentDTO.MNOReference,
                                    paymentStatus = "Succeeded",
                                    authType = "ApiClient",
                                    paymentDate = insurancePaymentDTO.CreatedDate.ToString("yyyy-MM-dd")
                                }
                            )
                        ),
                    host + "/api/payments?partner=" + partnerGuid, accessToken.access_token, "POST");

                if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = httpWebResponse.GetResponseStream())
                    {
                        using (var streamReader1 = new StreamReader(streamReader, new UTF8Encoding()))
                        {
                            var result = streamReader1.ReadToEnd();
                            // The payment reply is deserialized as returned, with no status check
                            // on its contents.
                            return JsonConvert.DeserializeObject<InsurancePaymentAPIDTO>(result);
                        }
                    }
                }
            }
            return null;
        }

        public InsuranceClaimCallbackAPIDTO InitiateClaimCallback(InsuranceClaimCallbackDTO insuranceClaimCallbackDTO, ServiceHeader serviceHeader)
        {
            var host = _aspinInsuranceConfigOptions.GetAspinInsuranceSettingsItems().Host;

            var username = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Username;
            var password = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Password;

            var partnerGuid = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).PartnerGuid;

            var clientId = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientID;
            var clientSecret = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientSecret;

            var accessToken = GetAccessToken(host, username, password, clientId, clientSecret, serviceHeader);
            if (accessToken != null
                    && !String.IsNullOrWhiteSpace(accessToken.access_token))
            {
                // The callback body carries only the customer's third-party reference as
                // customer_id, the MSISDN and the full name, with no authType.
                var httpWebResponse = Send(
                        Encoding.UTF8.GetBytes(
                            JsonConvert.SerializeObject(
                                new
                                {
                                    customer_id = insuranceClaimCallbackDTO.InsuranceClientThirdPartyReference,
                                    msisdn = insuranceClaimCallbackDTO.MSISDN,
                                    name = insuranceClaimCallbackDTO.InsuranceClientFullName,
                                }
                            )
                        ),
                    host + "/api/claim_callbacks?partner=" + partnerGuid, accessToken.access_token, "POST");

                if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = httpWebResponse.GetResponseStream())
                    {
                        using (var streamReader1 = new StreamReader(streamReader, new UTF8Encoding()))
                        {
                            var result = streamReader1.ReadToEnd();
                            return JsonConvert.DeserializeObject<InsuranceClaimCallbackAPIDTO>(result);
                        }
                    }
                }
            }
            return null;
        }

        public InsuranceClaimAPIDTO InitiateClaim(InsuranceClaimDTO insuranceClaimDTO, ServiceHeader serviceHeader)
        {
            var host = _aspinInsuranceConfigOptions.GetAspinInsuranceSettingsItems().Host;

            var username = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Username;
            var password = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Password;

            var partnerGuid = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).PartnerGuid;

            var clientId = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientID;
            var clientSecret = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientSecret;

            var accessToken = GetAccessToken(host, username, password, clientId, clientSecret, serviceHeader);
            if (accessToken != null
                    && !String.IsNullOrWhiteSpace(accessToken.access_token))
            {
                // data starts as a zero-length array. If ClaimBenefitType matches none of the
                // cases below, it stays empty and the POST still goes out with no JSON content.
                byte[] data = Encoding.UTF8.GetBytes(string.Empty);
                HttpWebResponse httpWebResponse;
                // ClaimBenefitType is held as a number and cast to the enum. Each case sends
                // benefit_type as the enum member's name via string.Format, for example
                // CashHospitalization, plus the fixed authType Self and the date fields that
                // belong to that benefit type. A number with no enum member would match no case.
                switch((InsuranceClaimBenefitType)insuranceClaimDTO.ClaimBenefitType)
                {
                    // Disablement sends a single accident_date field along with the customer
                    // reference.
                    case InsuranceClaimBenefitType.Disablement:
                        data = new byte[] { };
                        // Each case overwrites data with a new serialized body, so only the
                        // matching case's fields are posted.
                        data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(
                                    new
                                    {
                                        benefit_type = string.Format("{0}", ((InsuranceClaimBenefitType)insuranceClaimDTO.ClaimBenefitType)),
                                        authType = "Self",
                                        accident_date = insuranceClaimDTO.DeathDate,
                                        customer_id = insuranceClaimDTO.InsuranceClientThirdPartyReference
                                    }
                                )
                            );
                        break;
                    // FuneralExpenses, PermanentDisability and TotalIncapacityAndPartialDisability
                    // all send the same shape, with EventDate as event_date.
                    case InsuranceClaimBenefitType.FuneralExpenses:
                        data = new byte[] { };
                        data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(
                                    new
                                    {
                                        benefit_type = string.Format("{0}", ((InsuranceClaimBenefitType)insuranceClaimDTO.ClaimBenefitType)),
                                        authType = "Self",
                                        event_date = insuranceClaimDTO.EventDate,
                                        customer_id = insuranceClaimDTO.InsuranceClientThirdPartyReference
                                    }
                                )
                            );
                        break;
                    // CashHospitalization sends a start_date and end_date range taken from
                    // StartDate and EndDate.
                    case InsuranceClaimBenefitType.CashHospitalization:
                        data = new byte[] { };
                        data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(
                                    new
                                    {
                                        benefit_type = string.Format("{0}", ((InsuranceClaimBenefitType)insuranceClaimDTO.ClaimBenefitType)),
                                        authType = "Self",
                                        start_date = insuranceClaimDTO.StartDate,
                                        end_date = insuranceClaimDTO.EndDate,
                                        customer_id = insuranceClaimDTO.InsuranceClientThirdPartyReference
                                    }
                                )
                            );
                        break;

                    // HospitalExpenses sends the admission and discharge dates as a pair.
                    case InsuranceClaimBenefitType.HospitalExpenses:
                        data = new byte[] { };
                        data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(
                                    new
                                    {
                                        benefit_type = string.Format("{0}", ((InsuranceClaimBenefitType)insuranceClaimDTO.ClaimBenefitType)),
                                        authType = "Self",
                                        hospital_admission_date = insuranceClaimDTO.HospitalAdmissionDate,
                                        hospital_discharge_date = insuranceClaimDTO.HospitalDischargeDate,
                                        customer_id = insuranceClaimDTO.InsuranceClientThirdPartyReference
                                    }
                                )
                            );
                        break;
                    case InsuranceClaimBenefitType.PermanentDisability:
                        data = new byte[] { };
                        data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(
                                    new
                                    {
                                        benefit_type = string.Format("{0}", ((InsuranceClaimBenefitType)insuranceClaimDTO.ClaimBenefitType)),
                                        authType = "Self",
                                        event_date = insuranceClaimDTO.EventDate,
                                        customer_id = insuranceClaimDTO.InsuranceClientThirdPartyReference
                                    }
                                )
                            );
                        break;
                    case InsuranceClaimBenefitType.TotalIncapacityAndPartialDisability:
                        data = new byte[] { };
                        data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(
                                    new
                                    {
                                        benefit_type = string.Format("{0}", ((InsuranceClaimBenefitType)insuranceClaimDTO.ClaimBenefitType)),
                                        authType = "Self",
                                        event_date = insuranceClaimDTO.EventDate,
                                        customer_id = insuranceClaimDTO.InsuranceClientThirdPartyReference
                                    }
                                )
                            );
                        break;
                }

                // A single endpoint takes every benefit type. The kind of claim is carried only by
                // benefit_type in the body, so adding an enum member means adding a case above.
                httpWebResponse = Send(data, host + "/api/claims?partner=" + partnerGuid, accessToken.access_token, "POST");

                if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = httpWebResponse.GetResponseStream())
                    {
                        using (var streamReader1 = new StreamReader(streamReader, new UTF8Encoding()))
                        {
                            var result = streamReader1.ReadToEnd();
                            // The created claim is returned as deserialized from a 200 reply.
                            return JsonConvert.DeserializeObject<InsuranceClaimAPIDTO>(result);
                        }
                    }
                }
            }
            return null;
        }

        public List<InsurancePolicyAPIDTO> FindActivePolicies(string msisdn, ServiceHeader serviceHeader)
        {
            var host = _aspinInsuranceConfigOptions.GetAspinInsuranceSettingsItems().Host;
            var partnerGuid = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).PartnerGuid;

            var username = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Username;
            var password = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).Password;

            var clientId = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientID;
            var clientSecret = _aspinInsuranceConfigOptions.GetAspinInsuranceSettings(serviceHeader).ClientSecret;

            var accessToken = GetAccessToken(host, username, password, clientId, clientSecret, serviceHeader);
            if (accessToken != null
                    && !String.IsNullOrWhiteSpace(accessToken.access_token))
            {

                // The policies are looked up by the MSISDN placed in the path, not by a customer
                // reference. The partner GUID is added as a query parameter.
                var httpWebResponse = Send(new byte[] { }, host + "/api/policies/customer/" + msisdn + "?partner=" + partnerGuid, accessToken.access_token, "GET");
                if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = httpWebResponse.GetResponseStream())
                    {
                        using (var streamReader1 = new StreamReader(streamReader, new UTF8Encoding()))
                        {
                            var result = streamReader1.ReadToEnd();
                            // The list is returned straight from Json.NET, so a 200 with a JSON
                            // null body yields null just like a failed call.
                            return JsonConvert.DeserializeObject<List<InsurancePolicyAPIDTO>>(result);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Performs one authenticated JSON request and returns the open response; reading and
        /// closing it is left to the caller. An HTTP error status is rethrown as an
        /// InvalidOperationException whose message is the server's response body.
        /// </summary>
        private static HttpWebResponse Send(byte[] buffer, string url, string accessToken, string method)
        {
            try
            {
                // ServicePointManager.SecurityProtocol is process-wide, so this assignment
                // restricts every later ServicePointManager-based connection in the process to TLS
                // 1.2 only, not just this request.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                // WebRequest.Create returns a different WebRequest subtype for schemes such as
                // file or ftp, and the as cast turns that into null, which the check below
                // reports.
                var httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                if (httpWebRequest == null)
                {
                    throw new NullReferenceException("request is not a HTTP request");
                }

                httpWebRequest.Method = method;
                httpWebRequest.ContentType = "application/json";
                // Keep-alive lets the token request and the API request that follows reuse the
                // same connection to the host.
                httpWebRequest.KeepAlive = true;
                // The bearer token comes from GetAccessToken; an empty token would still be sent
                // as the bare word Bearer, but every caller checks for whitespace first.
                httpWebRequest.Headers.Add("Authorization", "Bearer " + accessToken);

                // GET and DELETE get no request body. For every other method the buffer is written
                // even when it is empty.
                if (!method.In(new string[] { "GET", "DELETE" }))
                {
                    using (var stream = httpWebRequest.GetRequestStream())
                    {
                        stream.Write(buffer, 0, buffer.Length);
                        stream.Close();
                    }
                }

                // GetResponse throws WebException for 4xx and 5xx statuses, so any response
                // returned here has a non-error status.
                return httpWebRequest.GetResponse() as HttpWebResponse;
            }
            catch (WebException exp)
            {
                // The body of an HTTP error reply becomes the message of a new
                // InvalidOperationException, so callers see the API's own error text rather than
                // the generic status message.
                using (var stream = exp.Response.GetResponseStream())
                {
                    using (var streamReader = new StreamReader(stream))
                    {
                        throw new InvalidOperationException(streamReader.ReadToEnd());
                    }
                }
            }
            catch
            {
                // Any other exception is rethrown unchanged, keeping its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Gets a token with the OAuth 2 resource owner password grant. The username and password
        /// go URL-escaped in the query string, and the client id and secret go as HTTP Basic
        /// credentials.
        /// </summary>
        private static AccessToken GetAccessToken(string host, string username, string password, string clientId, string clientSecret, ServiceHeader serviceHeader)
        {
            try
            {
                // Starts as an empty token, so a non-200 success reply returns an object with a
                // null access_token instead of null itself; every caller checks that field.
                var accessToken = new AccessToken();
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                // Uri.EscapeDataString encodes reserved characters, so a username such as user
                // name+1 is sent as user%20name%2B1 and cannot break the query string.
                var httpWebRequest = WebRequest.Create(host + "/oauth/token?grant_type=password&scope=all&username=" + Uri.EscapeDataString(username) + "&password=" + Uri.EscapeDataString(password)) as HttpWebRequest;
                if (httpWebRequest == null)
                {
                    throw new NullReferenceException("Request is not a HTTP request");
                }
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.KeepAlive = true;
                // The Basic credential is id:secret, encoded as ASCII bytes and then as Base64.
                // Encoding.ASCII replaces any non-ASCII character with a question mark before
                // encoding.
                httpWebRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(string.Format("{0}:{1}", clientId, clientSecret))));

                // No request body is written, so the POST carries all its data in the query string
                // and headers.
                var httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var stream = httpWebResponse.GetResponseStream())
                    {
                        using (var streamReader = new StreamReader(stream, new UTF8Encoding()))
                        {
                            // Json.NET fills only the fields that AccessToken declares; the rest
                            // of the token reply is dropped.
                            accessToken = JsonConvert.DeserializeObject<AccessToken>(streamReader.ReadToEnd());
                        }
                    }
                    httpWebResponse.Close();
                }

                return accessToken;
            }
            catch (WebException exp)
            {
                // The error reply of the token endpoint is surfaced the same way as in Send: its
                // body becomes the InvalidOperationException message.
                using (var stream = exp.Response.GetResponseStream())
                {
                    using (var streamReader = new StreamReader(stream))
                    {
                        throw new InvalidOperationException(streamReader.ReadToEnd());
                    }
                }
            }
            catch
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Holds only the token string. Json.NET maps the reply's access_token field onto it and
    /// ignores any other fields, such as expiry or token type.
    /// </summary>
    class AccessToken
    {
        public string access_token { get; set; }
    }
}
