/*
 * The institution's own record: its description, address, withholding-tax-agent flag and
 * bank-to-bank reconciliation setting. GetPostalAddress returns the stored Address as is.
 */
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AggregatesModel.CompanyAggregate
{
    /// <summary>
    /// The institution itself, as its receipts present it.
    /// </summary>
    public class Company : Entity
    {
        public string Description { get; set; }

        public virtual Address Address { get; set; }

        public bool IsWithholdingTaxAgent { get; set; }

        public bool EnforceBankToBankReconciliationVerification { get; set; }

        public Address GetPostalAddress()
        {
            return Address;
        }
    }
}
