/*
 * A single consumer score lookup for an identity type and number. It holds a byte status, the
 * mobile score, and the returned credit score, category, as-at date, transaction id, error flag,
 * API code and description, and raw third-party responses.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.ConsumerScoreQueryAgg
{
    public class ConsumerScoreQuery : Entity
    {
        public byte Status { get; set; }

        public byte IdentityType { get; set; }

        public string IdentityNumber { get; set; }

        public string MobileScore { get; set; }

        public string TransactionId { get; set; }

        public bool HasError { get; set; }

        public string APICode { get; set; }

        public string APICodeDescription { get; set; }

        public string ThirdPartyResponse { get; set; }

        public string ThirdPartyWalletResponse { get; set; }

        public string CreditScore { get; set; }

        public DateTime? AsAt { get; set; }

        public string Category { get; set; }
    }
}
