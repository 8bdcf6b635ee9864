using System;
using Application.MainBoundedContext.AdministrationModule.Services;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.PostingPeriodAgg;
using Domain.MainBoundedContext.ValueObjects;
using Xunit;

namespace Tests.Shared
{
    public class PostingPeriodTests
    {
        private static readonly Lazy<PostingPeriod> _current = new Lazy<PostingPeriod>(() =>
        {
            var postingPeriod = new PostingPeriod { Description = "Current", Duration = new Duration(DateTime.Today.AddDays(-30), DateTime.Today.AddDays(30)), IsActive = true };

            Fixture.Add(postingPeriod);

            return postingPeriod;
        });

        [Fact]
        public void ValueDateWithinTheCurrentPeriodIsValid()
        {
            Assert.NotNull(_current.Value);

            var current = Fixture.Resolve<IPostingPeriodAppService>().FindCurrentPostingPeriod(Fixture.ServiceHeader);

            Assert.True(Fixture.Resolve<IPostingPeriodAppService>().EvaluateValueDateValidity(current.DurationEndDate, false, Fixture.ServiceHeader));
        }

        [Fact]
        public void ValueDateOutsideTheCurrentPeriodIsInvalidUnlessOverridden()
        {
            Assert.NotNull(_current.Value);

            var service = Fixture.Resolve<IPostingPeriodAppService>();
            var outside = service.FindCurrentPostingPeriod(Fixture.ServiceHeader).DurationEndDate.AddDays(1);

            Assert.False(service.EvaluateValueDateValidity(outside, false, Fixture.ServiceHeader));
            Assert.True(service.EvaluateValueDateValidity(outside, true, Fixture.ServiceHeader));
        }
    }
}
