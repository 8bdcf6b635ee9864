/*
 * Holds as an immutable value the fields a register returned about a person. These include
 * identity numbers, names, gender and four nullable dates, plus a similarity comparison. All
 * fourteen values come from the one public constructor, with no validation or computation.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    /// <summary>
    /// What the population register answered about a person, and how closely it matched.
    /// </summary>
    public class PopulationRegisterPayload : ValueObject<PopulationRegisterPayload>
    {
        public PopulationRegisterPayload(int status, string idNumber, string serialNumber, int gender, string firstName, string otherName, string surname, DateTime? dateOfBirth, DateTime? dateOfDeath, DateTime? dateOfIssue, DateTime? dateOfExpiry, string levenshteinScoreInputValue, string levenshteinScoreTestValue, double? levenshteinScorePercentage)
        {
            Status = status;
            IDNumber = idNumber;
            SerialNumber = serialNumber;
            // Gender is a plain int, stored as given.
            Gender = gender;
            FirstName = firstName;
            OtherName = otherName;
            Surname = surname;
            // All four dates are nullable, so a person with no death date, or a card with no
            // expiry, keeps null rather than DateTime.MinValue.
            DateOfBirth = dateOfBirth;
            DateOfDeath = dateOfDeath;
            DateOfIssue = dateOfIssue;
            DateOfExpiry = dateOfExpiry;
            // The compared strings and their score are stored exactly as given. Nothing here
            // computes the Levenshtein percentage or checks it against the two values.
            LevenshteinScoreInputValue = levenshteinScoreInputValue;
            LevenshteinScoreTestValue = levenshteinScoreTestValue;
            LevenshteinScorePercentage = levenshteinScorePercentage;
        }

        protected PopulationRegisterPayload()
        {
        }

        public int Status { get; private set; }

        public string IDNumber { get; private set; }

        public string SerialNumber { get; private set; }

        public int Gender { get; private set; }

        public string FirstName { get; private set; }

        public string OtherName { get; private set; }

        public string Surname { get; private set; }

        public DateTime? DateOfBirth { get; private set; }

        public DateTime? DateOfDeath { get; private set; }

        public DateTime? DateOfIssue { get; private set; }

        public DateTime? DateOfExpiry { get; private set; }

        public string LevenshteinScoreInputValue { get; private set; }

        public string LevenshteinScoreTestValue { get; private set; }

        /// <summary>
        /// The percentage is nullable, so a payload with no comparison can hold null instead of 0.
        /// </summary>
        public double? LevenshteinScorePercentage { get; private set; }
    }
}
