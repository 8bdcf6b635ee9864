/*
 * Extension methods that post-process DTOs in place after they are loaded. They average three
 * match percentages into an overall score for activation requests and their history records. They
 * parse stored JSON request and response texts into payload lists, and for bank-to-mobile records
 * they also copy response fields onto the record. They fill the common Channel* fields of channel
 * logs from whichever source fields the channel type uses, and they wrap one overdraft history
 * record in a list. Each per-item method has a page overload that runs it on every item of
 * PageCollection.
 */
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Application.MainBoundedContext.AccountsModule.Extensions
{
    /// <summary>
    /// Stateless: each method reads and writes only the DTO or page passed in, so calls need no set
    /// order beyond the page overloads calling the per-item versions.
    /// </summary>
    public static class AccountsModuleExtensions
    {
        /// <summary>
        /// A null request is ignored rather than rejected, so callers need not check before
        /// calling.
        /// </summary>
        public static void ComputeOverallScore(this AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO)
        {
            if (alternateChannelActivationRequestDTO != null)
            {
                // A missing request-payload percentage counts as 0, which pulls the average down
                // instead of being left out of it.
                double requestPayloadScore = alternateChannelActivationRequestDTO.ActivationRequestPayloadLevenshteinScorePercentage.HasValue ? alternateChannelActivationRequestDTO.ActivationRequestPayloadLevenshteinScorePercentage.Value : 0.0;
                // A bypass flag forces a full 100 for that check whatever percentage is stored.
                // Otherwise a missing percentage counts as 0, like the request score.
                double iprsPayloadScore = alternateChannelActivationRequestDTO.BypassIprsKYCValidation ? 100.0 : alternateChannelActivationRequestDTO.PopulationRegisterPayloadLevenshteinScorePercentage.HasValue ? alternateChannelActivationRequestDTO.PopulationRegisterPayloadLevenshteinScorePercentage.Value : 0.0;
                double c2bPayloadScore = alternateChannelActivationRequestDTO.BypassMpesaKYCValidation ? 100.0 : alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadLevenshteinScorePercentage.HasValue ? alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadLevenshteinScorePercentage.Value : 0.0;
                // The mean always has three terms. For example, request 80, register percentage
                // missing and not bypassed (0), and the mobile-money check bypassed (100) give (80
                // + 0 + 100) / 3 = 60.
                double overallScore = (new List<double> { requestPayloadScore, iprsPayloadScore, c2bPayloadScore }).Average();
                alternateChannelActivationRequestDTO.OverallScore = overallScore;
            }
        }

        /// <summary>
        /// Does nothing for a null page, a null collection or an empty collection. Otherwise every
        /// item is scored through the per-item overload, which also skips null items.
        /// </summary>
        public static void ComputeOverallScore(this PageCollectionInfo<AlternateChannelActivationRequestDTO> pageCollectionInfo)
        {
            if (pageCollectionInfo != null && pageCollectionInfo.PageCollection != null && pageCollectionInfo.PageCollection.Any())
            {
                foreach (var alternateChannelActivationRequestDTO in pageCollectionInfo.PageCollection)
                {
                    alternateChannelActivationRequestDTO.ComputeOverallScore();
                }
            }
        }

        /// <summary>
        /// Same scoring as the activation-request overload, applied to a history record: bypass
        /// flags give 100, missing percentages give 0, and the three scores are averaged into
        /// OverallScore.
        /// </summary>
        public static void ComputeOverallScore(this AlternateChannelActivationRequestHistoryDTO alternateChannelActivationRequestHistoryDTO)
        {
            if (alternateChannelActivationRequestHistoryDTO != null)
            {
                double requestPayloadScore = alternateChannelActivationRequestHistoryDTO.ActivationRequestPayloadLevenshteinScorePercentage.HasValue ? alternateChannelActivationRequestHistoryDTO.ActivationRequestPayloadLevenshteinScorePercentage.Value : 0.0;
                double iprsPayloadScore = alternateChannelActivationRequestHistoryDTO.BypassIprsKYCValidation ? 100.0 : alternateChannelActivationRequestHistoryDTO.PopulationRegisterPayloadLevenshteinScorePercentage.HasValue ? alternateChannelActivationRequestHistoryDTO.PopulationRegisterPayloadLevenshteinScorePercentage.Value : 0.0;
                double c2bPayloadScore = alternateChannelActivationRequestHistoryDTO.BypassMpesaKYCValidation ? 100.0 : alternateChannelActivationRequestHistoryDTO.ConsumerToBusinessPayloadLevenshteinScorePercentage.HasValue ? alternateChannelActivationRequestHistoryDTO.ConsumerToBusinessPayloadLevenshteinScorePercentage.Value : 0.0;
                // For example, if both bypass flags are set and the request percentage is 70, then
                // (70 + 100 + 100) / 3 = 90.
                double overallScore = (new List<double> { requestPayloadScore, iprsPayloadScore, c2bPayloadScore }).Average();
                alternateChannelActivationRequestHistoryDTO.OverallScore = overallScore;
            }
        }

        /// <summary>
        /// Page overload for history records; it is a no-op unless there is at least one item.
        /// </summary>
        public static void ComputeOverallScore(this PageCollectionInfo<AlternateChannelActivationRequestHistoryDTO> pageCollectionInfo)
        {
            if (pageCollectionInfo != null && pageCollectionInfo.PageCollection != null && pageCollectionInfo.PageCollection.Any())
            {
                foreach (var alternateChannelActivationRequestHistoryDTO in pageCollectionInfo.PageCollection)
                {
                    alternateChannelActivationRequestHistoryDTO.ComputeOverallScore();
                }
            }
        }

        /// <summary>
        /// Payloads ends up holding zero, one or two entries: the request first, then the response.
        /// Text that is not valid JSON makes JsonConvert throw, and nothing here catches it.
        /// </summary>
        public static void ExtractPayloads(this BankToMobileRequestDTO bankToMobileRequestDTO)
        {
            try
            {
                // The list is replaced, not appended to, so calling this twice on the same record
                // does not duplicate payloads.
                bankToMobileRequestDTO.Payloads = new List<BankToMobileRequestPayloadDTO>();
            }
            finally
            {
                // The parsing runs in the finally block, after the fresh list has been assigned,
                // so the Add calls below always target that list. Blank or whitespace text is
                // skipped without parsing.
                if (!string.IsNullOrWhiteSpace(bankToMobileRequestDTO.IncomingPlainTextPayload))
                {
                    var requestPayload = JsonConvert.DeserializeObject<BankToMobileRequestPayloadDTO>(bankToMobileRequestDTO.IncomingPlainTextPayload);

                    if (requestPayload != null)
                    {
                        // The tag lets the payloads be told apart once both sit in the same list.
                        requestPayload.PayloadType = (int)BankToMobilePayloadType.Request;
                        // Only the narration is copied from the request side. The other Outgoing*
                        // fields come from the response alone.
                        bankToMobileRequestDTO.IncomingNarration = requestPayload.Narration;
                        bankToMobileRequestDTO.Payloads.Add(requestPayload);
                    }
                }

                if (!string.IsNullOrWhiteSpace(bankToMobileRequestDTO.OutgoingPlainTextPayload))
                {
                    // A payload that deserializes to null is skipped, and the Outgoing* fields
                    // then keep their previous values.
                    var responsePayload = JsonConvert.DeserializeObject<BankToMobileRequestPayloadDTO>(bankToMobileRequestDTO.OutgoingPlainTextPayload);

                    if (responsePayload != null)
                    {
                        responsePayload.PayloadType = (int)BankToMobilePayloadType.Response;

                        // A null narration is treated as empty. A narration starting with "[" is
                        // not copied at all, so OutgoingNarration keeps its earlier value. Any
                        // other narration is passed through Limit(128) before being stored.
                        if (!(responsePayload.Narration ?? "").StartsWith("["))
                            bankToMobileRequestDTO.OutgoingNarration = (responsePayload.Narration ?? "").Limit(128);

                        // These fields are copied as they are, with no null checks or conversion,
                        // so a response missing a field sets the record's field to the payload's
                        // default.
                        bankToMobileRequestDTO.OutgoingStatusCode = responsePayload.StatusCode;
                        bankToMobileRequestDTO.OutgoingStatusDescription = responsePayload.StatusDescription;
                        bankToMobileRequestDTO.OutgoingAvailableBalance = responsePayload.AvailableBalance;
                        bankToMobileRequestDTO.OutgoingBookBalance = responsePayload.BookBalance;
                        bankToMobileRequestDTO.OutgoingPrincipalBalance = responsePayload.PrincipalBalance;
                        bankToMobileRequestDTO.OutgoingInterestBalance = responsePayload.InterestBalance;
                        bankToMobileRequestDTO.OutgoingLoanLimit = responsePayload.LoanLimit;

                        bankToMobileRequestDTO.Payloads.Add(responsePayload);
                    }
                }
            }
        }

        /// <summary>
        /// Page overload; each record gets its own new Payloads list. A null page or an empty
        /// collection leaves everything untouched.
        /// </summary>
        public static void ExtractPayloads(this PageCollectionInfo<BankToMobileRequestDTO> pageCollectionInfo)
        {
            if (pageCollectionInfo != null && pageCollectionInfo.PageCollection != null && pageCollectionInfo.PageCollection.Any())
            {
                foreach (var bankToMobileRequestDTO in pageCollectionInfo.PageCollection)
                {
                    bankToMobileRequestDTO.ExtractPayloads();
                }
            }
        }

        /// <summary>
        /// Fills Payloads from the incoming and outgoing payloads, each tagged with its payload
        /// type. The DTO itself must not be null.
        /// </summary>
        public static void ExtractPayloads(this BrokerRequestDTO brokerRequestDTO)
        {
            // Starting from a new list means earlier payloads are dropped on every call.
            brokerRequestDTO.Payloads = new List<BrokerRequestPayloadDTO>();

            if (!string.IsNullOrWhiteSpace(brokerRequestDTO.IncomingPlainTextPayload))
            {
                var requestPayload = JsonConvert.DeserializeObject<BrokerRequestPayloadDTO>(brokerRequestDTO.IncomingPlainTextPayload);

                if (requestPayload != null)
                {
                    // Broker payloads reuse the bank-to-mobile payload type values for their
                    // Request and Response tags.
                    requestPayload.PayloadType = (int)BankToMobilePayloadType.Request;
                    brokerRequestDTO.Payloads.Add(requestPayload);
                }
            }

            if(!string.IsNullOrWhiteSpace(brokerRequestDTO.OutgoingPlainTextPayload))
            { 
                // Unlike the bank-to-mobile overload, nothing from the response is copied onto the
                // broker record itself; it only goes into Payloads.
                var responsePayload = JsonConvert.DeserializeObject<BrokerRequestPayloadDTO>(brokerRequestDTO.OutgoingPlainTextPayload);
                if (responsePayload != null)
                {
                    responsePayload.PayloadType = (int)BankToMobilePayloadType.Response;
                    brokerRequestDTO.Payloads.Add(responsePayload);
                }
            }
        }

        /// <summary>
        /// Page overload for broker records, applied item by item in collection order.
        /// </summary>
        public static void ExtractPayloads(this PageCollectionInfo<BrokerRequestDTO> pageCollectionInfo)
        {
            if (pageCollectionInfo != null && pageCollectionInfo.PageCollection != null && pageCollectionInfo.PageCollection.Any())
            {
                foreach (var brokerRequestDTO in pageCollectionInfo.PageCollection)
                {
                    brokerRequestDTO.ExtractPayloads();
                }
            }
        }

        /// <summary>
        /// Works in two passes over the channel type. The first fills the common Channel* fields
        /// from the source fields that type uses. The second rewrites the message type for a few
        /// types. A type value with no matching case leaves the Channel* fields as they were.
        /// </summary>
        public static void ExtractPayloads(this AlternateChannelLogDTO alternateChannelLogDTO)
        {
            switch ((AlternateChannelType)alternateChannelLogDTO.AlternateChannelType)
            {
                case AlternateChannelType.SPARROW:
                    {
                        // For this type the WALLET values win, and each ISO8583 value is used only
                        // where the WALLET value is null.
                        alternateChannelLogDTO.ChannelMessageTypeIdentification = alternateChannelLogDTO.WALLETMessageTypeIdentification ?? alternateChannelLogDTO.ISO8583MessageTypeIdentification;
                        alternateChannelLogDTO.ChannelPrimaryAccountNumber = alternateChannelLogDTO.WALLETPrimaryAccountNumber ?? alternateChannelLogDTO.ISO8583PrimaryAccountNumber;
                        alternateChannelLogDTO.ChannelSystemTraceAuditNumber = alternateChannelLogDTO.WALLETSystemTraceAuditNumber ?? alternateChannelLogDTO.ISO8583SystemTraceAuditNumber;
                        alternateChannelLogDTO.ChannelRetrievalReferenceNumber = alternateChannelLogDTO.WALLETRetrievalReferenceNumber ?? alternateChannelLogDTO.ISO8583RetrievalReferenceNumber;
                        // The amount does not fall back like the other fields; it is the sum of
                        // the WALLET and ISO8583 amounts.
                        alternateChannelLogDTO.ChannelTransactionAmount = alternateChannelLogDTO.WALLETAmount + alternateChannelLogDTO.ISO8583Amount;
                    }
                    break;
                case AlternateChannelType.POSTILIONST:
                    {
                        // This type reads the SPARROW-prefixed fields, and it never sets
                        // ChannelSystemTraceAuditNumber.
                        alternateChannelLogDTO.ChannelMessageTypeIdentification = alternateChannelLogDTO.SPARROWMessageType;
                        alternateChannelLogDTO.ChannelPrimaryAccountNumber = alternateChannelLogDTO.SPARROWCardNumber;
                        alternateChannelLogDTO.ChannelRetrievalReferenceNumber = alternateChannelLogDTO.SPARROWSRCIMD;
                        alternateChannelLogDTO.ChannelTransactionAmount = alternateChannelLogDTO.SPARROWAmount;
                    }
                    break;
                case AlternateChannelType.IST:
                case AlternateChannelType.POSTILIONKE:
                case AlternateChannelType.EQUITELKE:
                case AlternateChannelType.EQUITEUG:
                case AlternateChannelType.ABSASS:
                    {
                        // These channel types take every field from the ISO8583 source fields
                        // only.
                        alternateChannelLogDTO.ChannelMessageTypeIdentification = alternateChannelLogDTO.ISO8583MessageTypeIdentification;
                        alternateChannelLogDTO.ChannelPrimaryAccountNumber = alternateChannelLogDTO.ISO8583PrimaryAccountNumber;
                        alternateChannelLogDTO.ChannelSystemTraceAuditNumber = alternateChannelLogDTO.ISO8583SystemTraceAuditNumber;
                        alternateChannelLogDTO.ChannelRetrievalReferenceNumber = alternateChannelLogDTO.ISO8583RetrievalReferenceNumber;
                        alternateChannelLogDTO.ChannelTransactionAmount = alternateChannelLogDTO.ISO8583Amount;
                    }
                    break;
                case AlternateChannelType.POSTILIONPIC:
                case AlternateChannelType.POSTILIONFIN:
                case AlternateChannelType.POSTILIONPRI:
                    {
                        // These channel types take every field from the WALLET source fields only,
                        // with no ISO8583 fallback.
                        alternateChannelLogDTO.ChannelMessageTypeIdentification = alternateChannelLogDTO.WALLETMessageTypeIdentification;
                        alternateChannelLogDTO.ChannelPrimaryAccountNumber = alternateChannelLogDTO.WALLETPrimaryAccountNumber;
                        alternateChannelLogDTO.ChannelSystemTraceAuditNumber = alternateChannelLogDTO.WALLETSystemTraceAuditNumber;
                        alternateChannelLogDTO.ChannelRetrievalReferenceNumber = alternateChannelLogDTO.WALLETRetrievalReferenceNumber;
                        alternateChannelLogDTO.ChannelTransactionAmount = alternateChannelLogDTO.WALLETAmount;
                    }
                    break;
            }

            // The second pass is skipped when the first pass left the message type blank.
            if (!string.IsNullOrWhiteSpace(alternateChannelLogDTO.ChannelMessageTypeIdentification))
            {
                switch ((AlternateChannelType)alternateChannelLogDTO.AlternateChannelType)
                {
                    case AlternateChannelType.SPARROW:
                    case AlternateChannelType.POSTILIONST:
                    case AlternateChannelType.IST:
                    case AlternateChannelType.POSTILIONKE:
                        break;

                    // Only these two types change anything in this pass. Their message type is
                    // parsed as a BankToMobileTransactionRequest and replaced with that value's
                    // description.
                    case AlternateChannelType.EQUITELKE:
                    case AlternateChannelType.ABSASS:
                        {
                            BankToMobileTransactionRequest bankToMobileTransactionRequest;
                            // Enum.TryParse matches enum names case-sensitively and also accepts
                            // numeric strings. If parsing fails, the raw message type is kept.
                            if (Enum.TryParse(alternateChannelLogDTO.ChannelMessageTypeIdentification, out bankToMobileTransactionRequest))
                            {
                                alternateChannelLogDTO.ChannelMessageTypeIdentification = EnumHelper.GetDescription(bankToMobileTransactionRequest);
                            }
                        }
                        break;

                    // No rewrite happens for these types; the first-pass value stays.
                    case AlternateChannelType.EQUITEUG:
                    case AlternateChannelType.POSTILIONPRI:
                        break;

                    case AlternateChannelType.POSTILIONPIC:
                    case AlternateChannelType.POSTILIONFIN:
                        break;
                }
            }
        }

        /// <summary>
        /// Page overload for channel logs, a no-op unless the collection has items.
        /// </summary>
        public static void ExtractPayloads(this PageCollectionInfo<AlternateChannelLogDTO> pageCollectionInfo)
        {
            if (pageCollectionInfo != null && pageCollectionInfo.PageCollection != null && pageCollectionInfo.PageCollection.Any())
            {
                foreach (var alternateChannelLogDTO in pageCollectionInfo.PageCollection)
                {
                    alternateChannelLogDTO.ExtractPayloads();
                }
            }
        }

        /// <summary>
        /// Returns a new list that is never null. It holds one history entry for a non-null
        /// protection record, or none for null, so callers can add the result to a batch without
        /// branching.
        /// </summary>
        public static List<CustomerAccountOverdraftProtectionHistoryDTO> BuildHistory(this CustomerAccountOverdraftProtectionDTO customerAccountOverdraftProtectionDTO, decimal overdraftLimit, string remarks, int recordStatus)
        {
            List<CustomerAccountOverdraftProtectionHistoryDTO> responseCustomerAccountOverdraftProtectionHistoryDTOs = new List<CustomerAccountOverdraftProtectionHistoryDTO>();

            if (customerAccountOverdraftProtectionDTO != null)
            {
                // Only the record's Id is read; the limit, remarks and status all come from the
                // parameters and are not checked.
                CustomerAccountOverdraftProtectionHistoryDTO customerAccountOverdraftProtectionHistoryDTO = new CustomerAccountOverdraftProtectionHistoryDTO
                {
                    CustomerAccountOverdraftProtectionId = customerAccountOverdraftProtectionDTO.Id,
                    OverdraftLimit = overdraftLimit,
                    Remarks = remarks,
                    RecordStatus = recordStatus

                };

                responseCustomerAccountOverdraftProtectionHistoryDTOs.Add(customerAccountOverdraftProtectionHistoryDTO);
            }

            return responseCustomerAccountOverdraftProtectionHistoryDTOs;
        }
    }
}
