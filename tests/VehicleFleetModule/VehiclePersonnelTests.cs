/*
 * Integration tests for vehicle personnel and their disciplinary cases. A helper saves a new
 * customer whose individual has "Driver" and a given last name as name parts, committing it in its
 * own scope. The tests then register personnel for that customer and find them by name. They also
 * check that the same customer cannot be registered twice and that cases are found per personnel
 * and filtered by text. Each test resolves its services and ServiceHeader from Fixture.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.VehicleFleetModule;
using Application.MainBoundedContext.VehicleFleetModule.Services;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Valrezo.EntityFramework.Interfaces;
using Xunit;

namespace Tests.VehicleFleetModule
{
    public class VehiclePersonnelTests
    {
        /// <summary>
        /// Builds and persists a customer so that personnel can reference a real CustomerId, and
        /// returns it with its Id.
        /// </summary>
        private static Customer NewCustomer(string lastName)
        {
            // Only the two name parts are meaningful here; the test below expects them to combine
            // into FullName as "Driver " followed by the last name.
            var individual = new Individual(0, 0, 0, "Driver", lastName, null, 0, 0, null, null, 0, 0, null, 0, null, 0, null, 0);
            // Every other customer field is left null, apart from the individual and an Address
            // built from nulls.
            var customer = CustomerFactory.CreateCustomer(null, null, null, null, null, null, null, null, null, null, null, null, individual, null, new Address(null, null, null, null, null, null, null, null), null, null, null);

            using (var scope = Fixture.Resolve<IDbContextScopeFactory>().Create())
            {
                Fixture.Resolve<IRepository<Customer>>().Add(customer, Fixture.ServiceHeader);
                // SaveChanges commits inside the scope before returning, so the services used
                // later in the test can read the customer.
                scope.SaveChanges(Fixture.ServiceHeader);
            }

            return customer;
        }

        [Fact]
        public async Task AddedPersonnelIsFoundByNameAndCustomerIsLinkedOnce()
        {
            // The GUID suffix makes the last name unique, so the search by name returns only this
            // personnel.
            var lastName = "Mwangi" + Guid.NewGuid().ToString("N");
            var customer = NewCustomer(lastName);
            var service = Fixture.Resolve<IVehiclePersonnelAppService>();
            var personnel = new VehiclePersonnelDTO { CustomerId = customer.Id, FullName = customer.FullName, BadgeNumber = "B-100", BadgeExpiryDate = DateTime.Today.AddYears(1) };

            var added = await service.AddNewVehiclePersonnelAsync(personnel, Fixture.ServiceHeader);

            // The returned personnel carries a BadgeImageId even though the DTO did not supply
            // one.
            Assert.NotNull(added.BadgeImageId);
            var found = (await service.FindVehiclePersonnelsAsync(lastName, 0, 10, Fixture.ServiceHeader)).PageCollection.Single();
            Assert.Equal(added.Id, found.Id);
            // The stored full name is composed from the individual's name parts.
            Assert.Equal("Driver " + lastName, found.FullName);
            // Adding the same DTO again throws ArgumentException, so one customer can be linked to
            // only one personnel record.
            await Assert.ThrowsAsync<ArgumentException>(() => service.AddNewVehiclePersonnelAsync(personnel, Fixture.ServiceHeader));
        }

        [Fact]
        public async Task DisciplinaryCasesAreFoundForTheirPersonnel()
        {
            // Only the customer and badge number are given, which is enough to create the
            // personnel.
            var personnel = await Fixture.Resolve<IVehiclePersonnelAppService>().AddNewVehiclePersonnelAsync(new VehiclePersonnelDTO { CustomerId = NewCustomer("Kariuki").Id, BadgeNumber = "B-200" }, Fixture.ServiceHeader);
            var service = Fixture.Resolve<IVehiclePersonnelDisciplinaryCaseAppService>();

            var added = await service.AddNewVehiclePersonnelDisciplinaryCaseAsync(new VehiclePersonnelDisciplinaryCaseDTO { VehiclePersonnelId = personnel.Id, IncidentDate = DateTime.Today, Description = "Overloading", Court = "Thika Law Courts", CashBail = 5000 }, Fixture.ServiceHeader);

            // With a null text filter, every case of the personnel is returned, and here there is
            // just one.
            var page = await service.FindVehiclePersonnelDisciplinaryCasesAsync(personnel.Id, null, 0, 10, Fixture.ServiceHeader);
            Assert.Equal(added.Id, page.PageCollection.Single().Id);
            // A case that has only its personnel id, with no date, description, court or bail, is
            // refused with InvalidOperationException.
            await Assert.ThrowsAsync<InvalidOperationException>(() => service.AddNewVehiclePersonnelDisciplinaryCaseAsync(new VehiclePersonnelDisciplinaryCaseDTO { VehiclePersonnelId = personnel.Id }, Fixture.ServiceHeader));
        }

        [Fact]
        public async Task DisciplinaryCasesOfOnePersonnelAreFilteredByText()
        {
            var personnel = await Fixture.Resolve<IVehiclePersonnelAppService>().AddNewVehiclePersonnelAsync(new VehiclePersonnelDTO { CustomerId = NewCustomer("Otieno").Id, BadgeNumber = "B-201" }, Fixture.ServiceHeader);
            var service = Fixture.Resolve<IVehiclePersonnelDisciplinaryCaseAppService>();
            var speeding = await service.AddNewVehiclePersonnelDisciplinaryCaseAsync(new VehiclePersonnelDisciplinaryCaseDTO { VehiclePersonnelId = personnel.Id, IncidentDate = DateTime.Today, Description = "Speeding", Court = "Milimani Law Courts", CashBail = 3000 }, Fixture.ServiceHeader);
            await service.AddNewVehiclePersonnelDisciplinaryCaseAsync(new VehiclePersonnelDisciplinaryCaseDTO { VehiclePersonnelId = personnel.Id, IncidentDate = DateTime.Today, Description = "Overloading", Court = "Thika Law Courts", CashBail = 5000 }, Fixture.ServiceHeader);

            // The lower-case filter "speeding" must match the "Speeding" case and leave out the
            // "Overloading" one.
            var page = await service.FindVehiclePersonnelDisciplinaryCasesAsync(personnel.Id, "speeding", 0, 10, Fixture.ServiceHeader);

            Assert.Equal(speeding.Id, page.PageCollection.Single().Id);
        }
    }
}
