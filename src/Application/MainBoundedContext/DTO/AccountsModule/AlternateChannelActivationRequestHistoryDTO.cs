/*
 * Snapshot of one activation request's outcome for a customer: channel type, status, rejection
 * details, the three per-payload Levenshtein percentages, both bypass flags and the overall score.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class AlternateChannelActivationRequestHistoryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        public int AlternateChannelType { get; set; }

        public int Status { get; set; }

        public string RejectionRemarks { get; set; }

        public string RejectedBy { get; set; }

        /// <summary>
        /// Nullable as on AlternateChannelActivationRequestDTO, so a payload with no score stays
        /// null rather than 0.
        /// </summary>
        public double? ActivationRequestPayloadLevenshteinScorePercentage { get; set; }

        public bool BypassIprsKYCValidation { get; set; }

        public bool BypassMpesaKYCValidation { get; set; }

        public double? ConsumerToBusinessPayloadLevenshteinScorePercentage { get; set; }

        public double OverallScore { get; set; }

        public double? PopulationRegisterPayloadLevenshteinScorePercentage { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
