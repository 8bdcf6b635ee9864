/*
 * Holds one payee line of an emolument batch: the batch and customer account it points to, its
 * processing status and error text, the optional autowire transfer details, and outgoing, callback
 * and incoming payload texts kept as plain and cipher text pairs.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentBatchAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentBatchEntryAgg
{
    public class EmolumentBatchEntry : Entity
    {
        public Guid EmolumentBatchId { get; set; }

        public virtual EmolumentBatch EmolumentBatch { get; set; }

        public Guid CustomerAccountId { get; set; }

        public virtual CustomerAccount CustomerAccount { get; set; }

        public string Beneficiary { get; set; }

        public string Reference { get; set; }

        /// <summary>
        /// Byte status that the entry specifications compare with BatchEntryStatus values such as
        /// Pending and Posted.
        /// </summary>
        public byte Status { get; set; }

        public string ExceptionMessage { get; set; }

        public bool Autowire { get; set; }

        public decimal AutowireAmount { get; set; }

        public string AutowireAccountNumber { get; set; }

        public bool IsThirdPartyNotified { get; set; }

        public string ThirdPartyResponse { get; set; }

        public string OutgoingPlainTextPayload { get; set; }

        public string OutgoingCipherTextPayload { get; set; }

        public string CallbackPayload { get; set; }

        public string IncomingPlainTextPayload { get; set; }

        public string IncomingCipherTextPayload { get; set; }
    }
}
