/*
 * Adds to Customer its membership class navigation and display strings for the serial, account,
 * member and identification numbers.
 */
using Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassAgg;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg
{
    public partial class Customer
    {
        public virtual MembershipClass MembershipClass { get; set; }

        public string PaddedSerialNumber
        {
            // D7 pads to seven digits: 42 gives "0000042". Wider numbers keep all their digits.
            get { return string.Format("{0:D7}", SerialNumber); }
        }

        public string PaddedAccountNumber
        {
            // A null account number gives "0000000", and "123" gives "0000123".
            get { return (AccountNumber ?? string.Empty).PadLeft(7, '0'); }
        }

        public string FormattedMemberNumber
        {
            // Without a class, 42 gives "00042". With prefix "A" and suffix "X" it gives
            // "A00042X".
            get { return MembershipClass == null ? string.Format("{0:D5}", MemberNumber) : string.Format("{0}{1:D5}{2}", MembershipClass.Prefix, MemberNumber, MembershipClass.Suffix); }
        }

        public string IdentificationNumber
        {
            // Prefers the individual's identity card number if it is not blank, then the
            // non-individual's registration number, and otherwise returns null.
            get { return Individual != null && !string.IsNullOrWhiteSpace(Individual.IdentityCardNumber) ? Individual.IdentityCardNumber : NonIndividual != null ? NonIndividual.RegistrationNumber : null; }
        }
    }
}
