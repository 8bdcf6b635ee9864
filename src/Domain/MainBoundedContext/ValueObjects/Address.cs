/*
 * An immutable postal and contact address. The public constructor sets every property, and each
 * property has only a private setter. The protected parameterless constructor leaves them all
 * null. GetSingleLinePadded turns the stored values into display lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    public class Address : ValueObject<Address>
    {
        public Address(string addressLine1, string addressLine2, string street, string postalCode, string city, string email, string landLine, string mobileLine, string internet = null, object locationLongitude = null, object locationLatitude = null)
        {
            AddressLine1 = addressLine1;
            AddressLine2 = addressLine2;
            Street = street;
            PostalCode = postalCode;
            City = city;
            Email = email;
            LandLine = landLine;
            MobileLine = mobileLine;
            Internet = internet;
            // Coordinates arrive as any object and are stored as text formatted with the invariant
            // culture, so the double 36.5 becomes "36.5" with a dot on every machine. A null
            // argument stays null and does not become an empty string.
            LocationLongitude = locationLongitude == null ? null : Convert.ToString(locationLongitude, CultureInfo.InvariantCulture);
            LocationLatitude = locationLatitude == null ? null : Convert.ToString(locationLatitude, CultureInfo.InvariantCulture);
        }

        protected Address()
        {
        }

        public string AddressLine1 { get; private set; }

        public string AddressLine2 { get; private set; }

        public string Street { get; private set; }

        public string PostalCode { get; private set; }

        public string City { get; private set; }

        public string Email { get; private set; }

        public string LandLine { get; private set; }

        public string MobileLine { get; private set; }

        public string Internet { get; private set; }

        public string LocationLongitude { get; private set; }

        public string LocationLatitude { get; private set; }

        /// <summary>
        /// The address's lines that have text, each preceded by the padding.
        /// </summary>
        public List<string> GetSingleLinePadded(string padding)
        {
            // City and postal code share one line, joined by a space after blanks are dropped:
            // City "Town" with PostalCode "123" gives "Town 123", and a blank code gives "Town".
            // The outer filter then drops any blank line, so an all-blank address returns an empty
            // list. Internet and the coordinates are never included.
            return new[] { AddressLine1, AddressLine2, Street, string.Join(" ", new[] { City, PostalCode }.Where(x => !string.IsNullOrWhiteSpace(x))), Email, LandLine, MobileLine }
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(x => padding + x)
                .ToList();
        }
    }
}
