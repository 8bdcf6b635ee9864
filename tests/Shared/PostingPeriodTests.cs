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

            PostingTests.Save(postingPeriod);

            return postingPeriod;
        });

        [Fact]
        public void ValueDateWithinTheCurrentPeriodIsValid()
        {
            Assert.Equal(_current.Value.Id, Fixture.Resolve<IPostingPeriodAppService>().FindCurrentPostingPeriod(Fixture.ServiceHeader).Id);

            Assert.True(Fixture.Resolve<IPostingPeriodAppService>().EvaluateValueDateValidity(DateTime.Today.AddDays(-5), false, Fixture.ServiceHeader));
        }

        [Fact]
        public void ValueDateOutsideTheCurrentPeriodIsInvalidUnlessOverridden()
        {
            var outside = _current.Value.Duration.EndDate.AddDays(1);
            var service = Fixture.Resolve<IPostingPeriodAppService>();

            Assert.False(service.EvaluateValueDateValidity(outside, false, Fixture.ServiceHeader));
            Assert.True(service.EvaluateValueDateValidity(outside, true, Fixture.ServiceHeader));
        }
    }
}
