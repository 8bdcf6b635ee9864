/*
 * Tests the supplier and quotation services: adding suppliers, assigning supply categories,
 * reading a supplier's type account, and finding quotations by supplier, text and validity.
 * Suppliers come from Fixture.Execute or Seed.Supplier, supply categories from Fixture.Add, and
 * quotations from the resolved service. Refusals are checked by exception type and message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.ControlModule.Services;
using Application.MainBoundedContext.DTO.ControlModule;
using Domain.MainBoundedContext.ControlModule.Aggregates.SupplyCategoryAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.ControlModule
{
    public class SupplierTests
    {
        [Fact]
        public void AddedSupplierServesTheSupplyCategoriesGivenLast()
        {
            // The supplier type is seeded first so the JSON can carry a real SupplierTypeId.
            // Without one the add is refused, as SupplierWithoutATypeIsRefused shows.
            var added = (SupplierDTO)Fixture.Execute("ISupplierAppService.AddNewSupplierAsync {\"supplierDTO\": {\"SupplierTypeId\": \"" + Seed.SupplierType().Id + "\", \"Description\": \"Kilimo Traders\", \"AddressCity\": \"Nakuru\"}}");
            var furniture = Fixture.Add(new SupplyCategory { Description = "Furniture" });
            var fuel = Fixture.Add(new SupplyCategory { Description = "Fuel" });
            var service = Seed.Resolve<ISupplierAppService>();

            Assert.True(service.UpdateSupplyCategoriesAsync(added.Id, new List<SupplyCategoryDTO> { new SupplyCategoryDTO { Id = furniture.Id }, new SupplyCategoryDTO { Id = fuel.Id } }, Seed.Header).Result);
            // The second update replaces the first set rather than adding to it, so only Fuel
            // remains linked.
            Assert.True(service.UpdateSupplyCategoriesAsync(added.Id, new List<SupplyCategoryDTO> { new SupplyCategoryDTO { Id = fuel.Id } }, Seed.Header).Result);

            // AddressCity is read from the DTO that Execute returned from the add.
            Assert.Equal("Nakuru", added.AddressCity);
            Assert.Equal("Fuel", service.FindSupplyCategoriesAsync(added.Id, Seed.Header).Result.Single().Description);
        }

        [Fact]
        public void FoundSupplierShowsItsTypesAccount()
        {
            // Seed.SupplierType names its payable account Accounts Payable, and the found supplier
            // carries that name.
            Assert.Equal("Accounts Payable", Seed.Resolve<ISupplierAppService>().FindSupplier(Seed.Supplier("Ledger Supplies").Id, Seed.Header).SupplierTypeChartOfAccountAccountName);
        }

        [Fact]
        public void SupplierWithoutATypeIsRefused()
        {
            Assert.Throws<InvalidOperationException>(() => Fixture.Execute("ISupplierAppService.AddNewSupplierAsync {\"supplierDTO\": {\"Description\": \"Nameless type\"}}"));
        }

        [Fact]
        public void QuotationsOfASupplierLeaveOutExpiredOnesWhenValidityIsEnforced()
        {
            var supplier = Seed.Supplier("Quote Supplies");
            var service = Seed.Resolve<IQuotationAppService>();
            var valid = service.AddNewQuotationAsync(new QuotationDTO { BranchId = Seed.Branch().Id, SupplierId = supplier.Id, DocumentNumber = "Q-1", QuotationDate = DateTime.Today, ExpiryDate = DateTime.Today.AddDays(30) }, Seed.Header).Result;
            // Both quotations share the supplier and branch; one expires in 30 days and the other
            // expired 30 days ago.
            var expired = service.AddNewQuotationAsync(new QuotationDTO { BranchId = valid.BranchId, SupplierId = supplier.Id, DocumentNumber = "Q-2", QuotationDate = DateTime.Today.AddDays(-60), ExpiryDate = DateTime.Today.AddDays(-30) }, Seed.Header).Result;
            Assert.True(service.UpdateQuotationItemsAsync(valid.Id, new List<QuotationItemDTO> { new QuotationItemDTO { ItemRegisterId = Seed.InventoryItem("Q-100").Id, Quantity = 10, UnitCost = 5, TotalCost = 50 } }, Seed.Header).Result);

            // With the flag true the expired quotation is left out, so only the valid one remains.
            // With it false both count, giving an ItemsCount of 2.
            var enforced = service.FindQuotationsBySupplierIdAsync(supplier.Id, null, 0, 10, true, Seed.Header).Result;

            Assert.Equal(valid.Id, enforced.PageCollection.Single().Id);
            Assert.Equal(2, service.FindQuotationsBySupplierIdAsync(supplier.Id, null, 0, 10, false, Seed.Header).Result.ItemsCount);
            // The text search by reference number still finds the expired quotation, since
            // FindQuotationsAsync takes no validity flag.
            Assert.Equal(expired.ReferenceNumber, service.FindQuotationsAsync(expired.ReferenceNumber.ToString(), 0, 10, Seed.Header).Result.PageCollection.Single().ReferenceNumber);
            // The line's TotalCost is kept as given: 10 × 5 = 50.
            Assert.Equal(50m, service.FindQuotationItemsByQuotationIdAsync(valid.Id, Seed.Header).Result.Single().TotalCost);
        }

        [Fact]
        public void QuotationThatExpiresBeforeItIsMadeIsRefused()
        {
            // An expiry one day before the quotation date is refused. Wait wraps the failure, so
            // the inner message must name ExpiryDate.
            var exception = Assert.Throws<AggregateException>(() => Seed.Resolve<IQuotationAppService>().AddNewQuotationAsync(new QuotationDTO { BranchId = Guid.NewGuid(), SupplierId = Guid.NewGuid(), DocumentNumber = "Q-3", QuotationDate = DateTime.Today, ExpiryDate = DateTime.Today.AddDays(-1) }, Seed.Header).Wait());

            Assert.Contains("ExpiryDate", exception.InnerException.Message);
        }
    }
}
