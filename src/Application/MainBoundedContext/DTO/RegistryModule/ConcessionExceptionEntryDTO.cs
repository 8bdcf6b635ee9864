/*
 * Carries one customer's concession exception entry, flattened so that the exception's description
 * and credit type and the customer's names travel with it.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class ConcessionExceptionEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid ConcessionExceptionId { get; set; }

        public string ConcessionExceptionDescription { get; set; }

        public Guid ConcessionExceptionCreditTypeId { get; set; }

        public Guid CustomerId { get; set; }

        /// <summary>
        /// Customer names come in two shapes: individual first name, last name and ID card number,
        /// or a single non-individual description.
        /// </summary>
        public string CustomerIndividualFirstName { get; set; }

        public string CustomerIndividualLastName { get; set; }

        public string CustomerIndividualIdentityCardNumber { get; set; }

        public string CustomerNonIndividualDescription { get; set; }

        public int ConcessionType { get; set; }

        /// <summary>
        /// Both concession values are decimals, which keep them exact in base ten.
        /// </summary>
        public decimal ConcessionPercentage { get; set; }

        public decimal ConcessionFixedAmount { get; set; }

        public string Remarks { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
