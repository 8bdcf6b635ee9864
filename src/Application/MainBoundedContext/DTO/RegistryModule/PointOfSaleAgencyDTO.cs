/*
 * Holds one point-of-sale agency registered for a customer: description, commercial activity,
 * registration date, flattened address parts and a personal identification number. It also holds
 * the ids of two customer accounts, one for float and one for commission.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class PointOfSaleAgencyDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        /// <summary>
        /// Both account ids are non-nullable Guids, so an unset account reads as Guid.Empty.
        /// </summary>
        public Guid FloatCustomerAccountId { get; set; }

        public Guid CommissionCustomerAccountId { get; set; }

        public string Description { get; set; }

        public string CommercialActivity { get; set; }

        public DateTime RegistrationDate { get; set; }

        public string AddressAddressLine1 { get; set; }

        public string AddressAddressLine2 { get; set; }

        public string AddressStreet { get; set; }

        public string AddressPostalCode { get; set; }

        public string AddressCity { get; set; }

        public string AddressEmail { get; set; }

        public string AddressLandLine { get; set; }

        public string AddressMobileLine { get; set; }

        public string AddressInternet { get; set; }

        public string PersonalIdentificationNumber { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
