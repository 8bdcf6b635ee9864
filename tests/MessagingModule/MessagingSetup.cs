/*
 * Shared helpers for the messaging tests. They create fresh mobile lines, save member customers
 * straight through the repository, and poll the text messages queued for a line. Each database
 * access runs in its own scope from the scope factory: a write scope for saving and a read-only
 * scope for queries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Domain.MainBoundedContext.MessagingModule.Aggregates.TextAlertAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Valrezo.EntityFramework.Interfaces;

namespace Tests.MessagingModule
{
    public static class MessagingSetup
    {
        /// <summary>
        /// AddCustomer stamps this value on every customer it makes. The survey groups in
        /// SurveyTests use the same constant, so their targets match these customers.
        /// </summary>
        public const int MembershipStatus = 1;

        public static string NewMobileLine()
        {
            // Seeding Random from a Guid hash keeps lines made in quick succession from repeating.
            // The result is "+2547" plus eight digits, and the survey tests drop the leading '+'
            // to get the MSISDN.
            return "+2547" + new Random(Guid.NewGuid().GetHashCode()).Next(10000000, 99999999);
        }

        /// <summary>
        /// A member with the given mobile line (and the given employer).
        /// </summary>
        public static Customer AddCustomer(string firstName, string mobileLine, Guid? employerId = null)
        {
            var customer = CustomerFactory.CreateCustomer(null, employerId, null, null, null, null, null, null, null, null, null, null,
                new Individual(1, 1, 1, firstName, "Mwangi", null, 1, 1, null, null, 1, 1, null, 1, null, 0, null, 60), null,
                new Address(null, null, null, null, "Nairobi", firstName.ToLower() + "@example.com", null, mobileLine), DateTime.Today, null, null);
            customer.MembershipStatus = MembershipStatus;

            using (var scope = Fixture.Resolve<IDbContextScopeFactory>().Create())
            {
                Fixture.Resolve<IRepository<Customer>>().Add(customer, Fixture.ServiceHeader);
                // SaveChanges inside the scope is what writes the customer to the store.
                scope.SaveChanges(Fixture.ServiceHeader);
            }

            return customer;
        }

        /// <summary>
        /// The text messages queued for the mobile line, waiting up to ten seconds for at least the expected count (some
        /// are queued in the background).
        /// </summary>
        public static List<TextMessage> TextMessagesTo(string mobileLine, int expected = 1)
        {
            var watch = Stopwatch.StartNew();

            while (true)
            {
                List<TextMessage> messages;
                // Each pass opens a new read-only scope, so every poll queries the store again.
                using (Fixture.Resolve<IDbContextScopeFactory>().CreateReadOnly())
                {
                    // Ordering by SequentialId lets callers compare messages in the order they
                    // were queued.
                    messages = Fixture.Resolve<IRepository<TextAlert>>().AllMatching(new DirectSpecification<TextAlert>(x => x.TextMessage.Recipient == mobileLine), Fixture.ServiceHeader)
                        .OrderBy(x => x.SequentialId).Select(x => x.TextMessage).ToList();
                }

                // After ten seconds, whatever was found is returned even if it is fewer than
                // expected. The caller's assertion then reports the shortfall, and the loop does
                // not run forever.
                if (messages.Count >= expected || watch.Elapsed > TimeSpan.FromSeconds(10))
                    return messages;

                Thread.Sleep(200);
            }
        }
    }
}
