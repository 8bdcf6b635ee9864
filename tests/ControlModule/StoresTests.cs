/*
 * Runs the stores services end to end through Seed, which resolves services and supplies items,
 * branches, employees, the service header and posted ledger amounts. A shared helper makes a
 * requisition with one line, and each test builds on it or on Seed's items. One test checks that
 * editing is blocked while a workflow runs and allowed once the record is checked. Another issues
 * stock against the requisition with a goods dispatch note and then cancels the note, and a third
 * approves a direct purchase and checks the stock and assets it creates. Async calls are blocked
 * on with Result or Wait, so a service failure arrives as AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.ControlModule.Services;
using Application.MainBoundedContext.DTO.ControlModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.ControlModule
{
    public class StoresTests
    {
        /// <summary>
        /// Adds a requisition in ForChecking status for random department and branch ids, then sets
        /// its items to a single line for the given item and quantity. Wait makes sure the line is
        /// stored before the caller looks it up.
        /// </summary>
        private static RequisitionDTO Requisition(Guid itemRegisterId, decimal quantity)
        {
            var service = Seed.Resolve<IRequisitionAppService>();
            var requisition = service.AddNewRequisitionAsync(new RequisitionDTO { DepartmentId = Guid.NewGuid(), BranchId = Guid.NewGuid(), ExpectedDate = DateTime.Today, Reason = "Monthly stationery", RecordStatus = (byte)WorkflowRecordStatus.ForChecking }, Seed.Header).Result;
            service.UpdateRequisitionItemsAsync(requisition.Id, new List<RequisitionItemDTO> { new RequisitionItemDTO { ItemRegisterId = itemRegisterId, Quantity = quantity } }, Seed.Header).Wait();

            return requisition;
        }

        [Fact]
        public void RequisitionCanBeEditedOnlyOutsideItsWorkflow()
        {
            var service = Seed.Resolve<IRequisitionAppService>();
            var requisition = Requisition(Seed.InventoryItem("RQ-100").Id, 2);
            // Starting a workflow locks the requisition, so the update on the next line must fail;
            // Wait wraps the service's exception in AggregateException.
            service.InitiateWorkflowAsync(requisition.Id, Guid.NewGuid(), Seed.Header).Wait();

            Assert.Throws<AggregateException>(() => service.UpdateRequisitionAsync(requisition, Seed.Header).Wait());
            // Authorizing to Checked ends the locked state, and the call reports success with
            // true.
            Assert.True(service.AuthorizeRequisitionAsync(requisition.Id, (int)WorkflowRecordStatus.Checked, Seed.Header).Result);

            // Reads the record again so that the update sends its current state, not the DTO from
            // creation.
            var checkedRequisition = service.FindRequisitionAsync(requisition.Id, Seed.Header).Result;
            checkedRequisition.Reason = "Quarterly stationery";
            Assert.True(service.UpdateRequisitionAsync(checkedRequisition, Seed.Header).Result);
            // Changing only the reason leaves the record status at Checked.
            Assert.Equal((byte)WorkflowRecordStatus.Checked, service.FindRequisitionAsync(requisition.Id, Seed.Header).Result.RecordStatus);
        }

        [Fact]
        public void DispatchIssuesStockClosesTheRequisitionAndPostsItsValueWhichItsCancelReverses()
        {
            var item = Seed.InventoryItem("GDN-100");
            // Ten units are stocked, and the dispatch below takes four of them.
            var inventory = Seed.Resolve<IInventoryAppService>().AddNewInventoryAsync(new InventoryDTO { ItemRegisterId = item.Id, Quantity = 10 }, Seed.Header).Result;
            var requisition = Requisition(item.Id, 4);
            var requisitionService = Seed.Resolve<IRequisitionAppService>();
            // The requisition has exactly one line, and the dispatch line points to it through
            // RequisitionItemId.
            var requisitionItem = requisitionService.FindRequisitionItemsByRequisitionIdAsync(requisition.Id, Seed.Header).Result.Single();
            var branchId = Seed.Branch().Id;
            var service = Seed.Resolve<IGoodsDispatchNoteAppService>();
            // The note is added through the typed command path, with JSON arguments keyed by the
            // parameter name; the employee comes from Seed for the same branch.
            var goodsDispatchNote = (GoodsDispatchNoteDTO)Fixture.Execute("IGoodsDispatchNoteAppService.AddNewGoodsDispatchNoteAsync {\"goodsDispatchNoteDTO\": {\"DepartmentId\": \"" + Guid.NewGuid() + "\", \"BranchId\": \"" + branchId + "\", \"EmployeeId\": \"" + Seed.Employee(branchId) + "\"}}");
            var line = new GoodsDispatchNoteItemDTO { ItemRegisterId = item.Id, ItemRegisterItemType = (byte)ItemRegisterType.InventoryItem, ItemRegisterDescription = item.Description, RequisitionItemId = requisitionItem.Id, RequisitionItemRequisitionId = requisition.Id };

            line.Quantity = 11;
            // Eleven is more than both the ten stocked and the four requested, so the update is
            // refused and nothing is issued.
            Assert.Throws<AggregateException>(() => service.UpdateGoodsDispatchNoteItemsAsync(goodsDispatchNote.Id, new List<GoodsDispatchNoteItemDTO> { line }, Seed.Header).Wait());
            line.Quantity = 4;
            // Four units match the requisition line exactly.
            Assert.True(service.UpdateGoodsDispatchNoteItemsAsync(goodsDispatchNote.Id, new List<GoodsDispatchNoteItemDTO> { line }, Seed.Header).Result);

            // 10 stocked minus 4 issued leaves 6.
            Assert.Equal(6m, Seed.Resolve<IInventoryAppService>().FindInventoryAsync(inventory.Id, Seed.Header).Result.Quantity);
            // Issuing the full requested quantity closes the requisition line, and closing its
            // only line closes the requisition.
            Assert.Equal((byte)ItemRegisterStatus.Closed, requisitionService.FindRequisitionItemAsync(requisitionItem.Id, Seed.Header).Result.Status);
            Assert.Equal((byte)RequestStatus.Closed, requisitionService.FindRequisitionAsync(requisition.Id, Seed.Header).Result.Status);
            // The dispatch writes one movement-history entry, negative because stock leaves.
            Assert.Equal(-4m, Seed.Resolve<IInventoryMovementHistoryAppService>().FindInventoryMovementHistoriesAsync(inventory.Id, null, 0, 10, Seed.Header).Result.PageCollection.Single().Quantity);
            Assert.Equal("Jane Storekeeper", service.FindGoodsDispatchNoteAsync(goodsDispatchNote.Id, Seed.Header).Result.CustomerFullName);
            var category = Seed.Resolve<IInventoryCategoryAppService>().FindInventoryCategory(item.InventoryCategoryId.Value, Seed.Header);
            // A single amount is posted to the chart of account of the item's inventory category.
            Assert.Equal(new[] { 50m }, Seed.PostedAmounts(category.ChartOfAccountId));

            // The cancel call takes the note as it is read back, not the DTO the command returned.
            Assert.True(service.CancelGoodsDispatchNoteAsync(service.FindGoodsDispatchNoteAsync(goodsDispatchNote.Id, Seed.Header).Result, Seed.Header).Result);
            // After the cancel, amounts posted to the category's expense account net to zero.
            Assert.Equal(0m, Seed.PostedAmounts(category.ExpenseChartOfAccountId).Sum());
            Assert.Equal((byte)GoodsDispatchNoteStatus.Cancelled, service.FindGoodsDispatchNoteAsync(goodsDispatchNote.Id, Seed.Header).Result.Status);
        }

        [Fact]
        public void ApprovedDirectPurchaseStocksInventoryAndRegistersAssets()
        {
            var inventoryItem = Seed.InventoryItem("DP-100");
            var assetItem = Seed.AssetItem("DP-101");
            var service = Seed.Resolve<IDirectPurchaseAppService>();
            // The purchase starts as Pending, with no workflow yet.
            var directPurchase = service.AddNewDirectPurchaseAsync(new DirectPurchaseDTO { BranchId = Seed.Branch().Id, Remarks = "Urgent", RecordStatus = (byte)WorkflowRecordStatus.Pending }, Seed.Header).Result;
            service.UpdateDirectPurchaseItemsAsync(directPurchase.Id, new List<DirectPurchaseItemDTO>
            {
                new DirectPurchaseItemDTO { ItemRegisterId = inventoryItem.Id, Quantity = 3, UnitCost = 40, Remarks = "Paper" },
                new DirectPurchaseItemDTO { ItemRegisterId = assetItem.Id, Quantity = 2, UnitCost = 900, Remarks = "Laptops" }
            }, Seed.Header).Wait();

            // Approving before InitiateWorkflowAsync is refused with false rather than an
            // exception.
            Assert.False(service.AuthorizeDirectPurchaseAsync(directPurchase.Id, (int)WorkflowRecordStatus.Approved, Seed.Header).Result);
            service.InitiateWorkflowAsync(directPurchase.Id, Guid.NewGuid(), Seed.Header).Wait();
            Assert.True(service.AuthorizeDirectPurchaseAsync(directPurchase.Id, (int)WorkflowRecordStatus.Approved, Seed.Header).Result);

            // The three inventory units go into stock.
            Assert.Equal(3m, Seed.Resolve<IInventoryAppService>().FindInventoryItemAsync(inventoryItem.Id, Seed.Header).Result.Quantity);
            // The purchase's unit cost of 40 becomes the item's estimated unit cost.
            Assert.Equal(40m, Seed.Resolve<IItemRegisterAppService>().FindItemRegisterAsync(inventoryItem.Id, Seed.Header).Result.EstimatedUnitCost);
            var assets = Seed.Resolve<IAssetAppService>().FindAssetsByItemRegisterIdAsync(assetItem.Id, Seed.Header).Result;
            // The asset line of quantity two registers two separate assets, each priced at the 900
            // unit cost and each with its own serial number.
            Assert.Equal(2, assets.Count);
            Assert.All(assets, x => Assert.Equal(900m, x.PurchasePrice));
            Assert.Equal(2, assets.Select(x => x.SerialNumber).Distinct().Count());
        }
    }
}
