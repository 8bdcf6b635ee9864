/*
 * Persistent insurance client that is either an individual or a non-individual, as chosen by Type.
 * The matching value object supplies the name, identification number and date of birth through
 * read-only properties, and Address supplies the mobile number. Lock state changes only through
 * Lock and UnLock, while the other flags and third-party fields have public setters.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceClientAgg
{
    public class InsuranceClient : Entity
    {
        public int Type { get; set; }

        public int Category { get; set; }

        public Guid? CustomerId { get; set; }

        public virtual Individual Individual { get; set; }

        public virtual NonIndividual NonIndividual { get; set; }

        public virtual Address Address { get; set; }

        public string PersonalIdentificationNumber { get; set; }

        public DateTime RegistrationDate { get; set; }

        public int SerialNumber { get; set; }

        public bool IsLocked { get; private set; }

        public string ThirdPartyReference { get; set; }

        public bool IsActive { get; set; }

        public bool IsAgent { get; set; }

        public string PaymentMethod { get; set; }

        public bool AcceptLoyalty { get; set; }

        public bool AcceptAgentLoyalty { get; set; }

        public bool HasWallet { get; set; }

        public bool ClaimHighRisk { get; set; }

        public bool IsThirdPartyNotified { get; set; }

        public string ThirdPartyResponse { get; set; }

        private bool IsIndividual
        {
            // Every Type value other than the individual one is treated as non-individual by the
            // derived properties below.
            get { return Type == (int)InsuranceClientType.Individual; }
        }

        public string FirstName
        {
            get { return IsIndividual ? Individual?.FirstName : NonIndividual?.Description; }
        }

        public string OtherNames
        {
            get { return IsIndividual ? Individual?.LastName : null; }
        }

        public string FullName
        {
            // The name parts are joined with a space and trimmed. A first name "Ann" with a null
            // last name gives "Ann", and a missing Individual gives an empty string rather than
            // null.
            get { return IsIndividual ? string.Format("{0} {1}", Individual?.FirstName, Individual?.LastName).Trim() : NonIndividual?.Description; }
        }

        public string IdentificationNumber
        {
            get { return IsIndividual ? Individual?.IdentityCardNumber : NonIndividual?.RegistrationNumber; }
        }

        public DateTime DateOfBirth
        {
            // A missing value object or null date falls back to default(DateTime), which is
            // DateTime.MinValue.
            get { return (IsIndividual ? Individual?.BirthDate : NonIndividual?.DateEstablished).GetValueOrDefault(); }
        }

        public string MSISDN
        {
            get { return Address?.MobileLine; }
        }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
