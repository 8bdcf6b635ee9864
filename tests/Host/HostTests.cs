/*
 * Checks the host's command runner and container: an unknown service name is refused, out
 * parameters come back keyed by name, and each application service interface with a concrete class
 * resolves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Seedwork;
using Autofac;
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

        [Fact]
        public void OutParameterIsPrintedByItsName()
        {
            // The expected grand total is the tariffs of 500 less expenses of 20, or 480.00.
            var printed = (IDictionary<string, object>)Fixture.Execute("IReceiptGeneratorAppService.GenerateReceiptText {\"mobileToBankRequest\": {\"TariffsTotalAmount\": 500, \"ExpensesAmount\": 20, \"Expenses\": []}, \"systemSettings\": {}, \"company\": {}}");

            Assert.Contains("Grand Total: 480.00", (string)printed["messageOutput"]);
        }

        [Fact]
        public void EveryApplicationServiceResolves()
        {
            // Takes only interfaces with a concrete class in the same assembly; ResolveOptional
            // gives null for an unregistered one, so a missing registration fails the assert.
            var services = typeof(Entity).Assembly.GetTypes()
                .Where(t => t.IsInterface && t.Namespace != null && t.Namespace.StartsWith("Application.MainBoundedContext.") && t.Name.EndsWith("Service"))
                .Where(t => typeof(Entity).Assembly.GetTypes().Any(c => c.IsClass && !c.IsAbstract && t.IsAssignableFrom(c)));

            foreach (var service in services)
                Assert.NotNull(Fixture.Container.ResolveOptional(service));
        }
    }
}
