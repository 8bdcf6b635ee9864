/*
 * Describes a person as an immutable value with eighteen fields, all set once by the public
 * constructor. The fields cover name, birth, nationality, identity card, marital status,
 * education, employment, disability, HudumaNumber and retirement age. Coded categories such as
 * Gender, Nationality and MaritalStatus are plain ints with no range check. The protected
 * constructor leaves strings null, ints zero and dates null.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    public class Individual : ValueObject<Individual>
    {
        /// <summary>
        /// Arguments are copied straight into the properties in order, with no trimming or
        /// validation. A null name or an impossible birth date is stored as given.
        /// </summary>
        public Individual(int type, int gender, int salutation, string firstName, string lastName, DateTime? birthDate, int nationality, int identityCardType, string identityCardNumber, string identityCardSerialNumber, int maritalStatus, int educationLevel, string employmentDesignation, int employmentTermsOfService, DateTime? employmentDate, int disabilityType, string hudumaNumber, int retirementAge)
        {
            Type = type;
            Gender = gender;
            Salutation = salutation;
            FirstName = firstName;
            LastName = lastName;
            // Birth and employment dates are nullable, so an unknown date stays null rather than a
            // default date.
            BirthDate = birthDate;
            Nationality = nationality;
            IdentityCardType = identityCardType;
            IdentityCardNumber = identityCardNumber;
            IdentityCardSerialNumber = identityCardSerialNumber;
            MaritalStatus = maritalStatus;
            EducationLevel = educationLevel;
            EmploymentDesignation = employmentDesignation;
            EmploymentTermsOfService = employmentTermsOfService;
            EmploymentDate = employmentDate;
            DisabilityType = disabilityType;
            HudumaNumber = hudumaNumber;
            RetirementAge = retirementAge;
        }

        protected Individual()
        {
        }

        public int Type { get; private set; }

        public int Gender { get; private set; }

        public int Salutation { get; private set; }

        public string FirstName { get; private set; }

        public string LastName { get; private set; }

        public DateTime? BirthDate { get; private set; }

        public int Nationality { get; private set; }

        public int IdentityCardType { get; private set; }

        /// <summary>
        /// The card number and serial are strings, so leading zeros and letters are kept exactly as
        /// entered.
        /// </summary>
        public string IdentityCardNumber { get; private set; }

        public string IdentityCardSerialNumber { get; private set; }

        public int MaritalStatus { get; private set; }

        public int EducationLevel { get; private set; }

        public string EmploymentDesignation { get; private set; }

        public int EmploymentTermsOfService { get; private set; }

        public DateTime? EmploymentDate { get; private set; }

        public int DisabilityType { get; private set; }

        public string HudumaNumber { get; private set; }

        /// <summary>
        /// RetirementAge is stored as given. Nothing here compares it with BirthDate or computes an
        /// age.
        /// </summary>
        public int RetirementAge { get; private set; }
    }
}
