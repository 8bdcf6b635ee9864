/*
 * Checks value date validation against the current posting period. The period's end date is
 * accepted. The day after it is rejected, unless the override flag passed as the second argument
 * is true.
 */
using Application.MainBoundedContext.AdministrationModule.Services;
using Xunit;

namespace Tests.Shared
{
    public class PostingPeriodTests
    {
        [Fact]
        public void ValueDateWithinTheCurrentPeriodIsValid()
        {
            var current = Fixture.Resolve<IPostingPeriodAppService>().FindCurrentPostingPeriod(Fixture.ServiceHeader);

            // The end date itself counts as inside the period.
            Assert.True(Fixture.Resolve<IPostingPeriodAppService>().EvaluateValueDateValidity(current.DurationEndDate, false, Fixture.ServiceHeader));
        }

        [Fact]
        public void ValueDateOutsideTheCurrentPeriodIsInvalidUnlessOverridden()
        {
            var service = Fixture.Resolve<IPostingPeriodAppService>();
            var outside = service.FindCurrentPostingPeriod(Fixture.ServiceHeader).DurationEndDate.AddDays(1);

            Assert.False(service.EvaluateValueDateValidity(outside, false, Fixture.ServiceHeader));
            Assert.True(service.EvaluateValueDateValidity(outside, true, Fixture.ServiceHeader));
        }
    }
}
