/*
 * Describes one outlet related to a point-of-sale agency, with a description, flattened address
 * parts and audit fields, linked back through PointOfSaleAgencyId.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class PointOfSaleAgencyRelatedOutletDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid PointOfSaleAgencyId { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The address fields follow the same Address-prefixed flat layout as the agency and its
        /// owners.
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

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
