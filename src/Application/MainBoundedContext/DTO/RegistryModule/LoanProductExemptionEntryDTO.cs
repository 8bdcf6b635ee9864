/*
 * Read-side view of one customer's entry in a loan product exemption. It flattens in the
 * exemption's description and loan product id, plus the customer's individual names, identity card
 * number and non-individual description, for display.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class LoanProductExemptionEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanProductExemptionId { get; set; }

        public string LoanProductExemptionDescription { get; set; }

        public Guid LoanProductExemptionLoanProductId { get; set; }

        public Guid CustomerId { get; set; }

        public string CustomerIndividualFirstName { get; set; }

        public string CustomerIndividualLastName { get; set; }

        public string CustomerIndividualIdentityCardNumber { get; set; }

        public string CustomerNonIndividualDescription { get; set; }

        public string Remarks { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
