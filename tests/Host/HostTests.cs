using System;
using Xunit;

namespace Tests.Host
{
    public class HostTests
    {
        [Fact]
        public void UnknownServiceIsRefused()
        {
            var exception = Assert.Throws<ArgumentException>(() => Fixture.Execute("INoSuchAppService.Find {}"));

            Assert.Contains("INoSuchAppService", exception.Message);
        }
    }
}
