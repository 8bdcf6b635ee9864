/*
 * Associates a customer with a payroll reference of a given payroll number type, with an optional
 * beneficiary account. It carries the customer's names and the type's description and target
 * product id for display.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class PayrollNumberDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        public string CustomerIndividualFirstName { get; set; }

        public string CustomerIndividualLastName { get; set; }

        public string CustomerNonIndividualDescription { get; set; }

        /// <summary>
        /// Nullable, and PayrollNumberDTOEqualityComparer compares it as a nullable, so two records
        /// whose type is null are equal on this field.
        /// </summary>
        public Guid? PayrollNumberTypeId { get; set; }

        public string PayrollNumberTypeDescription { get; set; }

        public Guid PayrollNumberTypeCustomerAccountTypeTargetProductId { get; set; }

        public Guid? BeneficiaryCustomerAccountId { get; set; }

        public string Reference { get; set; }

        public string Remarks { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
