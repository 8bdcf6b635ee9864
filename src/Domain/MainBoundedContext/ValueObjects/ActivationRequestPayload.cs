/*
 * Every property has a private setter and is filled once by the public constructor, which stores
 * its eleven arguments as given with no validation. The protected parameterless constructor leaves
 * the strings null, Origin at 0 and the percentage null.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    /// <summary>
    /// What the requester gave when asking for an alternate channel, and how well it matches the customer's record.
    /// </summary>
    public class ActivationRequestPayload : ValueObject<ActivationRequestPayload>
    {
        public int Origin { get; private set; }

        public string OriginIdentifier { get; private set; }

        public string TransactionCode { get; private set; }

        public string IdentityNumber { get; private set; }

        public string FirstName { get; private set; }

        public string MiddleName { get; private set; }

        public string LastName { get; private set; }

        /// <summary>
        /// YearOfBirth is a string, so any text, including an empty value, is accepted.
        /// </summary>
        public string YearOfBirth { get; private set; }

        /// <summary>
        /// The input and test values are kept as strings beside the percentage; no score is
        /// computed in this class.
        /// </summary>
        public string LevenshteinScoreInputValue { get; private set; }

        public string LevenshteinScoreTestValue { get; private set; }

        /// <summary>
        /// This is nullable, so a payload can be built with no score at all.
        /// </summary>
        public double? LevenshteinScorePercentage { get; private set; }

        protected ActivationRequestPayload()
        {
        }

        public ActivationRequestPayload(int origin, string originIdentifier, string transactionCode, string identityNumber, string firstName, string middleName,
            string lastName, string yearOfBirth, string levenshteinScoreInputValue, string levenshteinScoreTestValue, double? levenshteinScorePercentage)
        {
            Origin = origin;
            OriginIdentifier = originIdentifier;
            TransactionCode = transactionCode;
            IdentityNumber = identityNumber;
            FirstName = firstName;
            MiddleName = middleName;
            LastName = lastName;
            YearOfBirth = yearOfBirth;
            LevenshteinScoreInputValue = levenshteinScoreInputValue;
            LevenshteinScoreTestValue = levenshteinScoreTestValue;
            LevenshteinScorePercentage = levenshteinScorePercentage;
        }
    }
}
