/*
 * Drives the procurement workflow through purchase requisitions, purchase orders, goods received
 * notes and invoices. Each document follows the same order of calls: add the header, set its
 * lines, initiate the workflow, then authorize. Two helpers run that sequence for orders and
 * notes, so tests can chain an order into a note and a note into an invoice. Tests then re-read
 * documents, stock, journal postings and statuses through the services to check the effects. They
 * also check that edits and second decisions are refused once a workflow has started or finished.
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
    public class ProcurementTests
    {
        /// <summary>
        /// One random id, shared by all tests here, stands as the employee who initiates each
        /// workflow. It is not a row created by Seed.Employee.
        /// </summary>
        private static readonly Guid _employeeId = Guid.NewGuid();

        /// <summary>
        /// Builds an authorized purchase order with a single line whose TotalCost is quantity times
        /// unit cost, e.g. 10 × 20 = 200. The returned DTO is the one from
        /// AddNewPurchaseOrderAsync, so its status reflects creation. Callers re-read the order or
        /// its items to see the authorized state.
        /// </summary>
        private static PurchaseOrderDTO AuthorizedPurchaseOrder(SupplierDTO supplier, Guid branchId, Guid itemRegisterId, decimal quantity, decimal unitCost)
        {
            var service = Seed.Resolve<IPurchaseOrderAppService>();
            var purchaseOrder = service.AddNewPurchaseOrderAsync(new PurchaseOrderDTO { SupplierId = supplier.Id, BranchId = branchId, ExpectedDate = DateTime.Today.AddDays(7), RecordStatus = (byte)WorkflowRecordStatus.UnAuthorized }, Seed.Header).Result;
            service.UpdatePurchaseOrderItemsAsync(purchaseOrder.Id, new List<PurchaseOrderItemDTO> { new PurchaseOrderItemDTO { ItemRegisterId = itemRegisterId, Quantity = quantity, UnitCost = unitCost, TotalCost = quantity * unitCost } }, Seed.Header).Wait();
            // The workflow is initiated before authorizing, the order of calls every document in
            // these tests follows.
            service.InitiateWorkflowAsync(purchaseOrder.Id, _employeeId, Seed.Header).Wait();
            Assert.True(service.AuthorizePurchaseOrderAsync(purchaseOrder.Id, (int)WorkflowRecordStatus.Authorized, Seed.Header).Result);

            return purchaseOrder;
        }

        /// <summary>
        /// Builds an authorized goods received note for one purchase order line. It takes the
        /// line's unit cost so the note's TotalCost matches the order, e.g. 4 × 25 = 100. The
        /// document number is derived from the order line's reference number.
        /// </summary>
        private static GoodsReceivedNoteDTO AuthorizedGoodsReceivedNote(SupplierDTO supplier, Guid branchId, Guid itemRegisterId, PurchaseOrderItemDTO purchaseOrderItem, decimal quantity)
        {
            var service = Seed.Resolve<IGoodsReceivedNoteAppService>();
            var goodsReceivedNote = service.AddNewGoodsReceivedNoteAsync(new GoodsReceivedNoteDTO { SupplierId = supplier.Id, BranchId = branchId, DocumentNumber = "DN-" + purchaseOrderItem.PurchaseOrderReferenceNumber, RecordStatus = (byte)WorkflowRecordStatus.PendingApproval }, Seed.Header).Result;
            service.UpdateGoodsReceivedNoteItemsAsync(goodsReceivedNote.Id, new List<GoodsReceivedNoteItemDTO> { new GoodsReceivedNoteItemDTO { ItemRegisterId = itemRegisterId, PurchaseOrderItemId = purchaseOrderItem.Id, Quantity = quantity, UnitCost = purchaseOrderItem.UnitCost, TotalCost = quantity * purchaseOrderItem.UnitCost } }, Seed.Header).Wait();
            service.InitiateWorkflowAsync(goodsReceivedNote.Id, _employeeId, Seed.Header).Wait();
            Assert.True(service.AuthorizeGoodsReceivedNoteAsync(goodsReceivedNote.Id, (int)WorkflowRecordStatus.Authorized, 0, Seed.Header).Result);

            return goodsReceivedNote;
        }

        [Fact]
        public void AuthorizedPurchaseRequisitionCannotBeDecidedTwice()
        {
            var service = Seed.Resolve<IPurchaseRequisitionAppService>();
            // The command's JSON is built by concatenation, with fresh Guids for department and
            // branch and the status written as its integer value.
            var requisition = (PurchaseRequisitionDTO)Fixture.Execute("IPurchaseRequisitionAppService.AddNewPurchaseRequisitionAsync {\"purchaseRequisitionDTO\": {\"DepartmentId\": \"" + Guid.NewGuid() + "\", \"BranchId\": \"" + Guid.NewGuid() + "\", \"ExpectedDate\": \"2030-01-31\", \"RecordStatus\": " + (int)WorkflowRecordStatus.UnderReview + "}}");
            service.UpdatePurchaseRequisitionItemsAsync(requisition.Id, new List<PurchaseRequisitionItemDTO> { new PurchaseRequisitionItemDTO { Description = "Office chairs", Reason = "New staff", Quantity = 4 } }, Seed.Header).Wait();
            service.InitiateWorkflowAsync(requisition.Id, _employeeId, Seed.Header).Wait();

            Assert.True(service.AuthorizePurchaseRequisitionAsync(requisition.Id, (int)WorkflowRecordStatus.Authorized, Seed.Header).Result);
            Assert.Equal((byte)WorkflowRecordStatus.Authorized, service.FindPurchaseRequisitionAsync(requisition.Id, Seed.Header).Result.RecordStatus);
            // A second decision on an authorized requisition returns false rather than throwing.
            Assert.False(service.AuthorizePurchaseRequisitionAsync(requisition.Id, (int)WorkflowRecordStatus.Denied, Seed.Header).Result);
            Assert.True(service.RemovePurchaseRequisitionAsync(requisition.Id, Seed.Header).Result);
            // Removing the requisition also leaves no items for its id.
            Assert.Empty(service.FindPurchaseRequisitionItemsByPurchaseRequisitionIdAsync(requisition.Id, Seed.Header).Result);
        }

        [Fact]
        public void PurchaseOrderUnderWorkflowCannotBeEdited()
        {
            var service = Seed.Resolve<IPurchaseOrderAppService>();
            // The order is added without lines; only the state of its workflow matters here.
            var purchaseOrder = service.AddNewPurchaseOrderAsync(new PurchaseOrderDTO { SupplierId = Seed.Supplier("Busy Supplier").Id, BranchId = Seed.Branch().Id, ExpectedDate = DateTime.Today }, Seed.Header).Result;
            service.InitiateWorkflowAsync(purchaseOrder.Id, _employeeId, Seed.Header).Wait();

            // Once InitiateWorkflowAsync has run, updating the header fails, and Wait surfaces the
            // failure as an AggregateException around the service's message.
            var exception = Assert.Throws<AggregateException>(() => service.UpdatePurchaseOrderAsync(purchaseOrder, Seed.Header).Wait());

            Assert.Contains("Workflow is in progress", exception.InnerException.Message);
        }

        [Fact]
        public void AuthorizedGoodsReceivedNoteStocksTheItemsAndSuppliesTheOrder()
        {
            var supplier = Seed.Supplier("Paper Mills");
            var branchId = Seed.Branch().Id;
            var item = Seed.InventoryItem("GRN-100");
            var purchaseOrder = AuthorizedPurchaseOrder(supplier, branchId, item.Id, 10, 20);
            var purchaseOrderService = Seed.Resolve<IPurchaseOrderAppService>();
            var purchaseOrderItem = purchaseOrderService.FindPurchaseOrderItemsByPurchaseOrderIdAsync(purchaseOrder.Id, Seed.Header).Result.Single();
            // Authorizing the order leaves its line Active until goods are received against it.
            Assert.Equal((byte)PurchaseOrderItemStatus.Active, purchaseOrderItem.Status);

            // All 10 ordered units are received, and the checks below depend on that: stock goes
            // to 10, the line becomes FRSupplied and the order becomes Supplied.
            AuthorizedGoodsReceivedNote(supplier, branchId, item.Id, purchaseOrderItem, 10);

            Assert.Equal(10m, Seed.Resolve<IInventoryAppService>().FindInventoryItemAsync(item.Id, Seed.Header).Result.Quantity);
            Assert.Equal((byte)POStatus.FRSupplied, purchaseOrderService.FindPurchaseOrderItemAsync(purchaseOrderItem.Id, Seed.Header).Result.Status);
            Assert.Equal((byte)POStatus.Supplied, purchaseOrderService.FindPurchaseOrderAsync(purchaseOrder.Id, Seed.Header).Result.Status);
            // The item's estimated unit cost moves from the 12.5 that Seed.InventoryItem sets to
            // the received unit cost of 20.
            Assert.Equal(20m, Seed.Resolve<IItemRegisterAppService>().FindItemRegisterAsync(item.Id, Seed.Header).Result.EstimatedUnitCost);
        }

        [Fact]
        public void AuthorizedInvoicePostsEachLineAndPaysTheGoodsReceived()
        {
            // The supplier type is kept so its payable account can be checked for postings after
            // the invoice is authorized.
            var supplierType = Seed.SupplierType();
            var supplier = Seed.Supplier("Invoicing Supplier", supplierType);
            var branchId = Seed.Branch().Id;
            var item = Seed.InventoryItem("INV-100");
            var purchaseOrder = AuthorizedPurchaseOrder(supplier, branchId, item.Id, 4, 25);
            var purchaseOrderItem = Seed.Resolve<IPurchaseOrderAppService>().FindPurchaseOrderItemsByPurchaseOrderIdAsync(purchaseOrder.Id, Seed.Header).Result.Single();
            var goodsReceivedNote = AuthorizedGoodsReceivedNote(supplier, branchId, item.Id, purchaseOrderItem, 4);
            var goodsReceivedNoteService = Seed.Resolve<IGoodsReceivedNoteAppService>();
            var goodsReceivedNoteItem = goodsReceivedNoteService.FindGoodsReceivedNoteItemsByGoodsReceivedNoteIdAsync(goodsReceivedNote.Id, Seed.Header).Result.Single();
            var service = Seed.Resolve<IInvoiceAppService>();
            // TotalValue is 100, equal to the single line's 4 × 25, which lets authorization pass.
            var invoice = service.AddNewInvoiceAsync(new InvoiceDTO { SupplierId = supplier.Id, BranchId = branchId, InvoiceNumber = "INV-1", InvoiceDate = DateTime.Today, DueDate = DateTime.Today.AddDays(30), TotalValue = 100, RecordStatus = (byte)WorkflowRecordStatus.Pending }, Seed.Header).Result;
            service.UpdateInvoiceItemsAsync(invoice.Id, new List<InvoiceItemDTO> { new InvoiceItemDTO { ItemRegisterId = item.Id, GoodsReceivedNoteItemId = goodsReceivedNoteItem.Id, Quantity = 4, UnitCost = 25, TotalCost = 100, Status = (byte)WorkflowRecordStatus.Pending } }, Seed.Header).Wait();
            service.InitiateWorkflowAsync(invoice.Id, _employeeId, Seed.Header).Wait();

            Assert.True(service.AuthorizeInvoiceAsync(invoice.Id, (int)WorkflowRecordStatus.AuthorizedInvoice, 0, Seed.Header).Result);

            // Exactly one entry of 100 must reach the supplier type's ChartOfAccountId; a second
            // posting or a different amount fails this check.
            Assert.Equal(new[] { 100m }, Seed.PostedAmounts(supplierType.ChartOfAccountId));
            Assert.Equal((byte)WorkflowRecordStatus.Approved, service.FindInvoiceAsync(invoice.Id, Seed.Header).Result.Status);
            // Authorizing an invoice line that points at a goods received note item marks that
            // note as paid.
            Assert.True(goodsReceivedNoteService.FindGoodsReceivedNoteAsync(goodsReceivedNote.Id, Seed.Header).Result.IsPaid);
        }

        [Fact]
        public void EditedInvoiceLineKeepsItsNewQuantityAndCost()
        {
            var service = Seed.Resolve<IInvoiceAppService>();
            var invoice = service.AddNewInvoiceAsync(new InvoiceDTO { SupplierId = Seed.Supplier("Editing Supplier").Id, BranchId = Seed.Branch().Id, InvoiceNumber = "INV-3", InvoiceDate = DateTime.Today, DueDate = DateTime.Today, TotalValue = 90, RecordStatus = (byte)WorkflowRecordStatus.Pending }, Seed.Header).Result;
            // The first line totals 1 × 80 = 80, which leaves the invoice's stated 90 unmatched
            // until the line is edited below.
            service.UpdateInvoiceItemsAsync(invoice.Id, new List<InvoiceItemDTO> { new InvoiceItemDTO { ItemRegisterId = Seed.InventoryItem("INV-102").Id, Quantity = 1, UnitCost = 80, TotalCost = 80 } }, Seed.Header).Wait();
            var line = service.FindInvoiceItemsByInvoiceIdAsync(invoice.Id, Seed.Header).Result.Single();
            line.Quantity = 2;
            line.UnitCost = 45;
            line.TotalCost = 90;

            // The edited DTO is sent back with its existing id. Single below shows the line was
            // changed in place rather than added as a second line.
            Assert.True(service.UpdateInvoiceItemsAsync(invoice.Id, new List<InvoiceItemDTO> { line }, Seed.Header).Result);

            var edited = service.FindInvoiceItemsByInvoiceIdAsync(invoice.Id, Seed.Header).Result.Single();
            Assert.Equal(2m, edited.Quantity);
            Assert.Equal(90m, edited.TotalCost);
        }

        [Fact]
        public void InvoiceWhoseLinesDoNotAddUpIsNotAuthorized()
        {
            var service = Seed.Resolve<IInvoiceAppService>();
            var invoice = service.AddNewInvoiceAsync(new InvoiceDTO { SupplierId = Seed.Supplier("Short Supplier").Id, BranchId = Seed.Branch().Id, InvoiceNumber = "INV-2", InvoiceDate = DateTime.Today, DueDate = DateTime.Today, TotalValue = 90, RecordStatus = (byte)WorkflowRecordStatus.Pending }, Seed.Header).Result;
            // The line totals 80 while the header states 90, the mismatch that authorization must
            // reject.
            service.UpdateInvoiceItemsAsync(invoice.Id, new List<InvoiceItemDTO> { new InvoiceItemDTO { ItemRegisterId = Seed.InventoryItem("INV-101").Id, Quantity = 1, UnitCost = 80, TotalCost = 80 } }, Seed.Header).Wait();
            service.InitiateWorkflowAsync(invoice.Id, _employeeId, Seed.Header).Wait();

            var exception = Assert.Throws<AggregateException>(() => service.AuthorizeInvoiceAsync(invoice.Id, (int)WorkflowRecordStatus.AuthorizedInvoice, 0, Seed.Header).Wait());

            Assert.Contains("invalid total value", exception.InnerException.Message);
            // The failed authorization leaves the invoice's RecordStatus at Pending.
            Assert.Equal((byte)WorkflowRecordStatus.Pending, service.FindInvoiceAsync(invoice.Id, Seed.Header).Result.RecordStatus);
        }
    }
}
