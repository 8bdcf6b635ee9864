/*
 * Checks that an enum member without a description still appears in the descriptions array, at its
 * value's index.
 */
using System;
using Application.MainBoundedContext.Services;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.Shared
{
    public class EnumValueDescriptionCacheTests
    {
        [Fact]
        public void AMemberWithoutADescriptionKeepsItsPlaceBesideItsValue()
        {
            var valuesAndDescriptions = EnumValueDescriptionCache.GetValues(typeof(PaymentFrequencyPerYear));

            // LastIndexOf finds the value's position, and the description at that position must be
            // the member's name.
            Assert.Equal("Fortnightly", valuesAndDescriptions.Item2[Array.LastIndexOf(valuesAndDescriptions.Item1, (int)PaymentFrequencyPerYear.Fortnightly)]);
        }
    }
}
