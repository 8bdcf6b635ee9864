/*
 * Carries a supplier with its type, the type's ledger account and a contact address as flat
 * properties, plus an AvailableBalance that nothing here computes.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class SupplierDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid SupplierTypeId { get; set; }

        public string SupplierTypeDescription { get; set; }

        /// <summary>
        /// Nullable, while SupplierTypeChartOfAccountAccountCode below is a plain int, so the code
        /// reads 0 whenever nothing sets it, even with no account id.
        /// </summary>
        public Guid? SupplierTypeChartOfAccountId { get; set; }

        [Required]
        public string Description { get; set; }

        /// <summary>
        /// The Address prefix follows the flattening convention: under ProjectedAs these names read
        /// from an Address member's AddressLine1, Street and so on.
        /// </summary>
        public string AddressAddressLine1 { get; set; }

        public string AddressAddressLine2 { get; set; }

        public string AddressStreet { get; set; }

        public string AddressPostalCode { get; set; }

        public string AddressCity { get; set; }

        public string AddressEmail { get; set; }

        public string AddressLandLine { get; set; }

        public string AddressMobileLine { get; set; }

        public string AddressInternet { get; set; }

        public int CreditPeriod { get; set; }

        public string Remarks { get; set; }

        public bool IsLocked { get; set; }

        public decimal AvailableBalance { get; set; }

        public DateTime CreatedDate { get; set; }

        public int SupplierTypeChartOfAccountAccountCode { get; set; }

        public string SupplierTypeChartOfAccountAccountName { get; set; }
    }
}
