/*
 * Integration tests for fleet products and vehicles. Products can be found by their description
 * text, and a product without a description is refused. A vehicle without a registration number is
 * refused as well. When a vehicle's products are updated with a list that leaves out an existing
 * product, that product is kept but locked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.VehicleFleetModule;
using Application.MainBoundedContext.VehicleFleetModule.Services;
using Xunit;

namespace Tests.VehicleFleetModule
{
    public class VehicleTests
    {
        [Fact]
        public async Task AddedFleetProductIsFoundByText()
        {
            var service = Fixture.Resolve<IVehicleFleetProductAppService>();
            // A GUID keeps the name unique, so the text search returns exactly one product.
            var name = "Fuel levy " + Guid.NewGuid().ToString("N");

            var added = await service.AddNewVehicleFleetProductAsync(new VehicleFleetProductDTO { Description = name, MinimumContribution = 200 }, Fixture.ServiceHeader);

            Assert.Equal(added.Id, (await service.FindVehicleFleetProductsAsync(name, 0, 10, Fixture.ServiceHeader)).PageCollection.Single().Id);
        }

        [Fact]
        public async Task FleetProductWithoutDescriptionIsRefused()
        {
            // An empty DTO has no description, and adding it throws.
            var exception = await Assert.ThrowsAsync<InvalidOperationException>(() => Fixture.Resolve<IVehicleFleetProductAppService>().AddNewVehicleFleetProductAsync(new VehicleFleetProductDTO(), Fixture.ServiceHeader));

            // The exact message is asserted, so changing the validation text breaks this test.
            Assert.Equal("Description is required.", exception.Message);
        }

        [Fact]
        public async Task VehicleProductsLeftOutOfAnUpdateAreLocked()
        {
            // A real route id is created because the vehicle below refers to it.
            var route = await Fixture.Resolve<IVehicleRouteAppService>().AddNewVehicleRouteAsync(new VehicleRouteDTO { Description = "Thika - Nairobi" }, Fixture.ServiceHeader);
            var productService = Fixture.Resolve<IVehicleFleetProductAppService>();
            var savings = await productService.AddNewVehicleFleetProductAsync(new VehicleFleetProductDTO { Description = "Savings" }, Fixture.ServiceHeader);
            var insurance = await productService.AddNewVehicleFleetProductAsync(new VehicleFleetProductDTO { Description = "Insurance" }, Fixture.ServiceHeader);
            var service = Fixture.Resolve<IVehicleAppService>();
            // "K" followed by six upper-case hex characters gives a registration unlikely to clash
            // with earlier runs.
            var registration = "K" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var vehicle = new VehicleDTO { CustomerId = Guid.NewGuid(), VehicleRouteId = route.Id, RegistrationNumber = registration, FleetNumber = "F-1" };

            Assert.True(await service.AddNewVehicleAsync(vehicle, new List<VehicleProductDTO> { new VehicleProductDTO { VehicleFleetProductId = savings.Id, Contribution = 300 } }, Fixture.ServiceHeader));
            // Looking up products by the registration string gives back the new vehicle's id.
            var vehicleId = (await service.FindVehicleProductsAsync(registration, Fixture.ServiceHeader)).Single().VehicleId;

            // The update lists only insurance and leaves savings out.
            await service.UpdateVehicleProductsAsync(vehicleId, new List<VehicleProductDTO> { new VehicleProductDTO { VehicleFleetProductId = insurance.Id, Contribution = 150 } }, Fixture.ServiceHeader);

            // Both products remain after the update, since savings is not removed.
            Assert.Equal(2, (await service.FindVehicleProductsAsync(vehicleId, Fixture.ServiceHeader)).Count);
            // The product that was left out, savings, is the only locked one.
            Assert.Equal(savings.Id, (await service.FindLockedVehicleProductsAsync(vehicleId, Fixture.ServiceHeader)).Single().VehicleFleetProductId);
        }

        [Fact]
        public async Task VehicleWithoutRegistrationNumberIsRefused()
        {
            // Valid-looking customer and route ids isolate the missing registration number as the
            // reason for the error.
            var exception = await Assert.ThrowsAsync<InvalidOperationException>(() => Fixture.Resolve<IVehicleAppService>().AddNewVehicleAsync(new VehicleDTO { CustomerId = Guid.NewGuid(), VehicleRouteId = Guid.NewGuid() }, Fixture.ServiceHeader));

            Assert.Equal("Registration number is required.", exception.Message);
        }
    }
}
