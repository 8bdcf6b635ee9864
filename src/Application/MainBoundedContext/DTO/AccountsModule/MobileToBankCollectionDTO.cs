/*
 * Links a customer account to a mobile-to-bank terminal. The account's contact address is
 * flattened into separate Address-prefixed strings, alongside its alert and lock flags.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class MobileToBankCollectionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerAccountId { get; set; }

        public Guid MobileToBankTerminalId { get; set; }

        /// <summary>
        /// This is a copy of the terminal's short code kept beside MobileToBankTerminalId; nothing
        /// here keeps the two in step.
        /// </summary>
        public string MobileToBankTerminalBusinessShortCode { get; set; }

        public int Code { get; set; }

        public string Description { get; set; }

        public string Reference { get; set; }

        public string AddressAddressLine1 { get; set; }

        public string AddressAddressLine2 { get; set; }

        public string AddressStreet { get; set; }

        public string AddressPostalCode { get; set; }

        public string AddressCity { get; set; }

        public string AddressEmail { get; set; }

        public string AddressLandLine { get; set; }

        public string AddressMobileLine { get; set; }

        public string AddressInternet { get; set; }

        /// <summary>
        /// Both alert flags are false when not set, so an unset collection sends no alerts by
        /// default.
        /// </summary>
        public bool ReceiveTextAlert { get; set; }

        public bool ReceiveEmailAlert { get; set; }

        public bool IsLocked { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
