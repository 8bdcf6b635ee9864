/*
 * Records one history entry of a standing order: the benefactor and beneficiary accounts with
 * their product descriptions, an optional origin id, the principal and interest split, remarks,
 * and a disregard flag with who set it and when.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class StandingOrderHistoryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid StandingOrderId { get; set; }

        public Guid BenefactorCustomerAccountId { get; set; }

        public string BenefactorProductDescription { get; set; }

        public Guid BeneficiaryCustomerAccountId { get; set; }

        public string BeneficiaryProductDescription { get; set; }

        public Guid? TransactionOriginIdentifier { get; set; }

        public decimal Principal { get; set; }

        public decimal Interest { get; set; }

        public string Remarks { get; set; }

        public bool Disregard { get; set; }

        public string DisregardedBy { get; set; }

        /// <summary>
        /// This date is nullable independently of Disregard; nothing here keeps the flag, the user
        /// and the date consistent.
        /// </summary>
        public DateTime? DisregardedDate { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
