/*
 * Mirrors an activation request's fields: customer, KYC-bypass flags, channel type, bill
 * reference, payloads, and the processing and notification fields. In place of the verification
 * fields and exception message, it carries rejection remarks, user and date.
 */
using System;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelActivationRequestAgg
{
    public class AlternateChannelActivationRequestHistory : Entity
    {
        public Guid CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public bool BypassIprsKYCValidation { get; set; }

        public bool BypassMpesaKYCValidation { get; set; }

        public int AlternateChannelType { get; set; }

        /// <summary>
        /// Resolves the description the same way as on the request: the stored int is cast to the
        /// enum, then passed to EnumHelper.
        /// </summary>
        public string AlternateChannelTypeDescription
        {
            get { return EnumHelper.GetDescription((AlternateChannelType)AlternateChannelType); }
        }

        public string BillReference { get; set; }

        /// <summary>
        /// These are the same value-object types as on the request; the history search matches
        /// ActivationRequestPayload.IdentityNumber.
        /// </summary>
        public virtual ActivationRequestPayload ActivationRequestPayload { get; set; }

        public virtual PopulationRegisterPayload PopulationRegisterPayload { get; set; }

        public virtual ConsumerToBusinessPayload ConsumerToBusinessPayload { get; set; }

        public byte Status { get; set; }

        public bool IPNEnabled { get; set; }

        public byte IPNStatus { get; set; }

        public string IPNResponse { get; set; }

        public string OutgoingPlainTextPayload { get; set; }

        public string OutgoingCipherTextPayload { get; set; }

        public bool IsThirdPartyNotified { get; set; }

        public string ThirdPartyNotificationResponse { get; set; }

        public string ThirdPartyNotificationOutgoingPlainTextPayload { get; set; }

        public string ThirdPartyNotificationOutgoingCipherTextPayload { get; set; }

        public string RejectionRemarks { get; set; }

        public string RejectedBy { get; set; }

        public DateTime? RejectedDate { get; set; }
    }
}
