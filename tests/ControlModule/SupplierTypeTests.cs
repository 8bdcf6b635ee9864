/*
 * Checks that a supplier type made through the host's text command, then renamed through the
 * resolved service, is found by its new wording and keeps the ledger account it was made with.
 */
using System.Linq;
using Application.MainBoundedContext.ControlModule.Services;
using Application.MainBoundedContext.DTO.ControlModule;
using Xunit;

namespace Tests.ControlModule
{
    public class SupplierTypeTests
    {
        [Fact]
        public void UpdatedSupplierTypeIsFoundByItsNewTextWithItsAccounts()
        {
            var payables = Seed.GLAccount("Accounts Payable");
            // The JSON argument name matches the method's parameter, and the command returns the
            // saved DTO, so its Id is used below.
            var added = (SupplierTypeDTO)Fixture.Execute("ISupplierTypeAppService.AddNewSupplierType {\"supplierTypeDTO\": {\"Description\": \"Contractors\", \"ChartOfAccountId\": \"" + payables.Id + "\"}}");
            var service = Seed.Resolve<ISupplierTypeAppService>();

            added.Description = "Building contractors";
            Assert.True(service.UpdateSupplierType(added, Seed.Header));

            var found = service.FindSupplierTypes("Building", 0, 10, Seed.Header).PageCollection.Single();
            Assert.Equal(added.Id, found.Id);
            Assert.Equal(payables.Id, found.ChartOfAccountId);
        }
    }
}
