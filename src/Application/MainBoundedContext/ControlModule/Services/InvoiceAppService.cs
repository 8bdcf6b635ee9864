using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.Services;
using Application.Seedwork;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.InvoiceAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.InvoiceItemAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WorkflowRecordStatus = Infrastructure.Crosscutting.Framework.Utils.WorkflowRecordStatus;

namespace Application.MainBoundedContext.ControlModule.Services
{
    public class InvoiceAppService : IInvoiceAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Invoice> _invoiceRepository;
        private readonly IRepository<InvoiceItem> _invoiceItemRepository; 
        private readonly IPostingPeriodAppService _postingPeriodAppService;

        private readonly IJournalEntryPostingService _journalEntryPostingService;
        private readonly IItemRegisterAppService _itemRegisterAppService;
        private readonly IWorkflowAppService _workflowAppService;
        private readonly IGoodsReceivedNoteAppService _goodsReceivedNoteAppService;

        public InvoiceAppService(

            IDbContextScopeFactory dbContextScopeFactory,
            IRepository<Invoice> invoiceRepository,
            IRepository<InvoiceItem> invoiceItemRepository,
            IPostingPeriodAppService postingPeriodAppService,
            IJournalEntryPostingService journalEntryPostingService,
            IItemRegisterAppService itemRegisterAppService,
            IWorkflowAppService workflowAppService,
            IGoodsReceivedNoteAppService goodsReceivedNoteAppService
            )
        {
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }
            if (invoiceRepository == null)
            {
                throw new ArgumentNullException("invoiceRepository");
            }
            if (invoiceItemRepository == null)
            {
                throw new ArgumentNullException("invoiceItemRepository");
            }
            if (postingPeriodAppService == null)
            {
                throw new ArgumentNullException("postingPeriodAppService");
            }
            if (journalEntryPostingService == null)
            {
                throw new ArgumentNullException("journalEntryPostingService");
            }
            if (itemRegisterAppService == null)
            {
                throw new ArgumentNullException("itemRegisterAppService");
            }
            if (workflowAppService == null)
            {
                throw new ArgumentNullException("workflowAppService");
            }
            if (goodsReceivedNoteAppService == null)
            {
                throw new ArgumentNullException("goodsReceivedNoteAppService");
            }

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._invoiceRepository = invoiceRepository;
            this._invoiceItemRepository = invoiceItemRepository;
            this._postingPeriodAppService = postingPeriodAppService;
            this._journalEntryPostingService = journalEntryPostingService;
            this._itemRegisterAppService = itemRegisterAppService;
            this._workflowAppService = workflowAppService;
            this._goodsReceivedNoteAppService = goodsReceivedNoteAppService;
        }


        #region IInvoiceAppService Members


        /// <summary>
        /// This method is a passthrough to the invoice repository AddNew method. 
        /// It encapsulates the database scope and also performs the saving to the database.
        /// It returns the Invoice that was added or null if add failed.
        /// </summary>
        /// <param name="invoiceDTO"></param>
        /// <returns></returns>
        public async Task<InvoiceDTO> AddNewInvoiceAsync(InvoiceDTO invoiceDTO, ServiceHeader serviceHeader)
        {
            InvoiceBindingModel bindingModel = invoiceDTO.ProjectedAs<InvoiceBindingModel>();
            bindingModel.ValidateAll();
            if (bindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, bindingModel.ErrorMessages));
            }

            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                // Create the invoice entity
                var invoice = InvoiceFactory.CreateInvoice(
                    invoiceDTO.SupplierId,
                    invoiceDTO.TotalValue,
                    invoiceDTO.BranchId,
                    invoiceDTO.InvoiceNumber,
                    invoiceDTO.InvoiceDate,
                    invoiceDTO.DueDate,
                    invoiceDTO.RecordStatus,
                    invoiceDTO.Status,
                   invoiceDTO.FileName,
                   invoiceDTO.FileTitle,
                   invoiceDTO.FileDescription,
                    invoiceDTO.FileMIMEType,
                     invoiceDTO.Remarks
                   ); 

                // Get the next reference number
                invoice.ReferenceNumber = _invoiceRepository.DatabaseSqlQuery<int>(string.Format(@"SELECT ISNULL(MAX(ReferenceNumber),0) + 1 AS Expr1 FROM {0}Invoices", DefaultSettings.Instance.TablePrefix), serviceHeader).FirstOrDefault();


                // Mark it as new record
                _invoiceRepository.Add(invoice, serviceHeader);

                // Commit the changes
                var entitiesAffected = await scope.SaveChangesAsync(serviceHeader);

                // Simple error checking, if empty, probably due to concurrency clash or something...
                if (entitiesAffected > 0)
                {
                    // Project into a DTO and return that object
                    return invoice.ProjectedAs<InvoiceDTO>();
                } 

                return null;
            }
        }



        /// <summary>
        /// This method is a passthrough to the invoice repository Find method. 
        /// It returns the found invoice object or null if not found. 
        /// </summary>
        /// <param name="invoiceId"></param>
        /// <returns></returns>
        public async Task<InvoiceDTO> FindInvoiceAsync(Guid invoiceId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                return await _invoiceRepository.GetAsync<InvoiceDTO>(invoiceId, serviceHeader);
            }
        }

        /// <summary>
        /// This method is a passthrough to the invoice repository Find method. 
        /// It returns the found invoice object or null if not found. 
        /// </summary>
        /// <param name="invoiceId"></param>
        /// <returns></returns>
        public InvoiceDTO FindInvoice(Guid invoiceId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                return _invoiceRepository.Get<InvoiceDTO>(invoiceId, serviceHeader);
            }
        }

        /// <summary>
        /// This method encapsulates the invoice repository call to find all. 
        /// Retrieves the whole aggregate from the database. 
        /// </summary>
        /// <returns></returns>
        public async Task<List<InvoiceDTO>> FindInvoicesAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                return await _invoiceRepository.GetAllAsync<InvoiceDTO>(serviceHeader);
            }
        }

        /// <summary>
        /// This method will be used in case of large number of invoice objects.
        /// Instead of using FindInvoices which might cause system strain to do a "select * from " on the database, 
        /// this method will do a "select .. from where .. in paged format". 
        /// Reducing system resource usage, a better approach when dealing with large amount of datasets. 
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<PageCollectionInfo<InvoiceDTO>> FindInvoicesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<Invoice> spec = InvoiceSpecifications.DefaultSpec();
                // Every paged query here orders by SequentialId. The true argument passed below
                // goes to the repository's paging call together with this ordering.
                List<string> orderings = new List<string> { "SequentialId" };

                return await _invoiceRepository.AllMatchingPagedAsync<InvoiceDTO>(
                    spec, pageIndex, pageSize, orderings, true, serviceHeader);
            }

        }

        /// <summary>
        /// This method will be used in case of large number of invoice objects.
        /// Instead of using FindInvoices which might cause system strain to do a "select * from " on the database, 
        /// this method will do a "select .. from where .. in paged format". 
        /// Reducing system resource usage, a better approach when dealing with large amount of datasets. 
        /// With search text capability. 
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public async Task<PageCollectionInfo<InvoiceDTO>> FindInvoicesAsync(
            string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                // Null, empty or whitespace-only text falls back to the default spec instead of a
                // full-text search.
                ISpecification<Invoice> spec = string.IsNullOrWhiteSpace(text) ?
                        InvoiceSpecifications.DefaultSpec() : InvoiceSpecifications.InvoiceFullText(text);
                List<string> orderings = new List<string> { "SequentialId" };

                return await _invoiceRepository.AllMatchingPagedAsync<InvoiceDTO>(
                    spec,
                    pageIndex, pageSize, orderings, true, serviceHeader);
            }
        }

        /// <summary>
        /// This method will be used in case of large number of invoice objects.
        /// Instead of using FindInvoices which might cause system strain to do a "select * from " on the database, 
        /// this method will do a "select .. from where .. in paged format". 
        /// Reducing system resource usage, a better approach when dealing with large amount of datasets. 
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="recordStatus"></param>
        /// <returns></returns>
        public async Task<PageCollectionInfo<InvoiceDTO>> FindInvoicesByRecordStatusAsync(
            int recordStatus, DateTime startDate, DateTime endDate, string text,
            int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = InvoiceSpecifications.InvoiceByRecordStatusWithDateRange(recordStatus, text, startDate, endDate);
                List<String> orderings = new List<String> { "SequentialId" };

                return await _invoiceRepository.AllMatchingPagedAsync<InvoiceDTO>(
                    spec,
                    pageIndex, pageSize, orderings, true, serviceHeader);
            }
        }


        /// <summary>
        /// This method is a passthrough to the InvoiceRepository merge method.
        /// It encapsulates the database scope and also performs the saving to the database.
        /// It returns true if successful, false otherwise
        /// </summary>
        /// <param name="invoiceDTO"></param>
        /// <returns></returns>
        public async Task<bool> UpdateInvoiceAsync(InvoiceDTO invoiceDTO, ServiceHeader serviceHeader)
        {
            // Run validation stuff
            InvoiceBindingModel bindingModel = invoiceDTO.ProjectedAs<InvoiceBindingModel>();
            bindingModel.ValidateAll();
            if (bindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, bindingModel.ErrorMessages));
            }

            // Check for pending workflows
            if (this._workflowAppService.IsWorkflowInProgress(invoiceDTO.Id, (int)Infrastructure.Crosscutting.Framework.Utils.SystemPermissionType.Post, serviceHeader))
            {
                throw new InvalidOperationException(string.Format("Workflow is in progress for this invoice Ref# {0}", invoiceDTO.ReferenceNumber));
            }

            // Proceed,...

            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                // Recreate the whole object... again based on the DTO
                Invoice updated = await _invoiceRepository.GetAsync(invoiceDTO.Id, serviceHeader);

                // When the id is not found nothing is merged, the save writes nothing, and the
                // method returns false.
                if (updated != null)
                {
                    Invoice invoice = InvoiceFactory.CreateInvoice(
                        invoiceDTO.SupplierId, invoiceDTO.TotalValue, invoiceDTO.BranchId, invoiceDTO.InvoiceNumber, invoiceDTO.InvoiceDate, invoiceDTO.DueDate, invoiceDTO.RecordStatus, invoiceDTO.Status, invoiceDTO.FileName, invoiceDTO.FileTitle, invoiceDTO.FileDescription, invoiceDTO.FileMIMEType, invoiceDTO.Remarks);

                    // ReferenceNumber is carried over from the stored row, so an edit never
                    // renumbers the invoice. Any value in the DTO is ignored.
                    invoice.ReferenceNumber = updated.ReferenceNumber;
                    _invoiceRepository.Merge(updated, invoice, serviceHeader);
                }

                // Commit the changes
                var entitiesAffected = await scope.SaveChangesAsync(serviceHeader);

                // Simple error checking, if empty, probably due to concurrency clash or something...
                return entitiesAffected > 0;
            }

        }

        /// <summary>
        /// Entrance method to do authorization and posting of the invoice.
        /// approvalOption: Refer to <see cref="WorkflowRecordStatus"/>
        /// </summary>
        /// <param name="invoiceId"></param>
        /// <param name="approvalOption"></param>
        /// <returns></returns>
        public async Task<bool> AuthorizeInvoiceAsync(Guid invoiceId, int approvalOption, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            // Stays false unless the master invoice was found in Pending status and the save wrote
            // at least one row. Only then do the goods-received updates and the journal bulk save
            // run.
            bool returnStatus = false;
            
            // Lets do a little action..

            // Mark current workflow to matched status, but only in main application where this code is executed.
            if (this._workflowAppService.MarkWorkflowMatched(invoiceId, (int)Infrastructure.Crosscutting.Framework.Utils.SystemPermissionType.Post, serviceHeader))
            {
                // Journals are only collected inside the first scope. They are saved by BulkSave
                // once that scope has committed, so invoice statuses and ledger entries are
                // written in two separate steps, not one transaction.
                var journals = new List<Journal>();

                using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    // Master Invoice
                    Invoice persisted = await _invoiceRepository.GetAsync(invoiceId, serviceHeader);
                    
                    // Check status, must remain to a pending status to do any authorization.
                    if (persisted != null && persisted.RecordStatus == (int)WorkflowRecordStatus.Pending)
                    {
                        // Any approvalOption other than AuthorizedInvoice or Rejected changes
                        // nothing here, but the save below still runs.
                        switch (approvalOption)
                        {
                            case (int)WorkflowRecordStatus.AuthorizedInvoice:

                                #region Post Invoice

                                // Get all invoice items.
                                // Do some extra, get the account property as well,
                                var invoiceItems = await this.FindInvoiceItemsByInvoiceIdAsync(persisted.Id, serviceHeader);

                                // Check for posting period validity
                                var postingPeriod = this._postingPeriodAppService.FindCurrentPostingPeriod(serviceHeader);
                                if (postingPeriod == null)
                                {
                                    throw new InvalidOperationException("Sorry, but posting period cannot be null!");
                                }

                                // Check for invoice items validity
                                if (invoiceItems == null)
                                {
                                    throw new InvalidOperationException("Sorry, but invoice items cannot be null!");
                                }

                                // Check the sum of invoice item totals, compare it versus current total value
                                if (persisted.TotalValue != invoiceItems.Sum(x => x.TotalCost))
                                {
                                    throw new InvalidOperationException("Sorry, invalid total value!");
                                }

                                // Go one by one,generate journals...
                                var counter = 0;
                                string reference = "";
                                var tariffs = new List<TariffWrapper>();

                                var invoiceDTO = persisted.ProjectedAs<InvoiceDTO>();
                                foreach (var item in invoiceItems)
                                {
                                    counter += 1;
                                    // Each line's reference has a running position out of the item
                                    // count. On a three-item invoice the second journal ends in
                                    // "(2/3)". Withholding-tax journals reuse the reference of
                                    // their own line.
                                    reference = string.Format("{0}:{1}->{2} ({3}/{4})",
                                           invoiceDTO.PaddedReferenceNumber, persisted.Remarks, invoiceDTO.InvoiceNumber, counter, invoiceItems.Count);

                                    // Prepare journal entry,
                                    var journal = JournalFactory.CreateJournal(
                                        null, postingPeriod.Id, invoiceDTO.BranchId, null, item.TotalCost,
                                        invoiceDTO.FileTitle, item.ItemRegisterDescription, reference,
                                        moduleNavigationItemCode, (int)WorkflowRecordStatus.Posted,
                                        invoiceDTO.InvoiceDate, serviceHeader);

                                    // Perform double entry
                                    // Debit the mirrored inventory account against credit on Accounts Payable or CurrentLiabilities-GoodsReceivedNotInvoiced
                                    this._journalEntryPostingService.PerformDoubleEntry(
                                        journal, invoiceDTO.SupplierSupplierTypeChartOfAccountId, invoiceDTO.SupplierSupplierTypeGoodsReceivedNotInvoicedChartOfAccountId,
                                        (byte)OperationType.Debit, (byte)TransactionType.TransactionInvoice, invoiceDTO.SupplierId, invoiceDTO.SupplierId);
                                    journals.Add(journal);

                                    #region Inventory: Add tariff entry for assigned inventory account

                                    // Tariff journals are made only when the branch's company is a
                                    // withholding-tax agent and the item's inventory category has
                                    // a non-empty account with an account code. All three values
                                    // are passed to ComputeTariffsAsync.
                                    if (invoiceDTO.BranchCompanyIsWithholdingTaxAgent && item.ItemRegisterInventoryCategoryChartOfAccountId != null &&
                                        item.ItemRegisterInventoryCategoryChartOfAccountId != Guid.Empty && item.ItemRegisterInventoryCategoryChartOfAccountAccountCode.HasValue)
                                    {
                                        tariffs = await this._itemRegisterAppService.ComputeTariffsAsync(
                                            item.ItemRegisterId, item.TotalCost, item.ItemRegisterInventoryCategoryChartOfAccountId.Value,
                                            item.ItemRegisterInventoryCategoryChartOfAccountAccountCode.Value, 
                                            item.ItemRegisterInventoryCategoryChartOfAccountAccountName, serviceHeader);
                                        if (tariffs.Any())
                                        {
                                            // Add new journal entry for each computed tariff
                                            tariffs.ForEach(tariff =>
                                            {
                                                // Each tariff debits its own CreditGLAccountId
                                                // against the supplier-type account, for the tariff
                                                // amount.
                                                var journalTariff = JournalFactory.CreateJournal(
                                                    null, postingPeriod.Id, invoiceDTO.BranchId, null, tariff.Amount,
                                                    tariff.Description, item.ItemRegisterDescription, reference,
                                                    moduleNavigationItemCode, (int)WorkflowRecordStatus.Posted,
                                                    invoiceDTO.InvoiceDate, serviceHeader);

                                                // Perform double entry
                                                this._journalEntryPostingService.PerformDoubleEntry(
                                                    journalTariff, tariff.CreditGLAccountId, 
                                                    invoiceDTO.SupplierSupplierTypeChartOfAccountId,
                                                    (byte)OperationType.Debit, (byte)TransactionType.TransactionInvoice, 
                                                    invoiceDTO.SupplierId, invoiceDTO.SupplierId);
                                                journals.Add(journalTariff);
                                            });
                                        }
                                    }

                                    #endregion


                                    // Mark each as approved.
                                    var persistedInvoiceItem = await this._invoiceItemRepository.GetAsync(item.Id, serviceHeader);
                                    if (persistedInvoiceItem != null)
                                    {
                                        persistedInvoiceItem.Status = (int)WorkflowRecordStatus.Approved;

                                        // Update the InvoiceItem's status
                                        item.Status = (int)WorkflowRecordStatus.Approved;
                                    }
                                }

                                // Mark master as authorized and approved
                                persisted.RecordStatus = (int)WorkflowRecordStatus.Approved;
                                // Local server time is used, with no conversion to UTC.
                                persisted.AuthorizedDate = DateTime.Now;

                                // Check whole status of line items if all are already approved...
                                if (!invoiceItems.Any(x => x.Status == (int)WorkflowRecordStatus.Pending))
                                {
                                    if (!invoiceItems.Any(x => x.Status == (int)WorkflowRecordStatus.Declined))
                                    {
                                        persisted.Status = (int)WorkflowRecordStatus.Approved;
                                    }
                                }

                                #endregion

                                break;
                            // Rejecting changes only the master invoice. Its lines keep their
                            // status and no journals are made.
                            case (int)WorkflowRecordStatus.Rejected:
                                persisted.RecordStatus = (int)WorkflowRecordStatus.Rejected;
                                persisted.AuthorizedDate = DateTime.Now;

                                break;
                        }

                        // Commit the changes
                        var entitiesAffected = await scope.SaveChangesAsync(serviceHeader);
                        returnStatus = entitiesAffected > 0;
                    }
                } // End of scope


                // Let's do a separate scope on the operation, so that all updated are committed.
                if (returnStatus)
                {
                    // Update the GRN entry access here...
                    var invoiceItems = await this.FindInvoiceItemsByInvoiceIdAsync(invoiceId, serviceHeader);
                    if (invoiceItems != null)
                    {
                        foreach (var invoiceItem in invoiceItems)
                        {
                            // GRN
                            var goodsReceivedNoteItem = await _goodsReceivedNoteAppService.FindGoodsReceivedNoteItemAsync(invoiceItem.GoodsReceivedNoteItemId, serviceHeader);
                            if (goodsReceivedNoteItem != null)
                            {
                                goodsReceivedNoteItem.IsPaid = true;

                                await _goodsReceivedNoteAppService.UpdateGoodsReceivedNoteItemAsync(goodsReceivedNoteItem, serviceHeader);

                                // Checks for any Approved items on the same note that are still
                                // unpaid. The item just updated is expected to be excluded because
                                // it was saved as paid a moment before.
                                var items = (await this._goodsReceivedNoteAppService.FindGoodsReceivedNoteItemsByGoodsReceivedNoteIdAndStatusAsync(goodsReceivedNoteItem.GoodsReceivedNoteId, (int)WorkflowRecordStatus.Approved, serviceHeader)).Where(a => !a.IsPaid).ToList();

                                // The whole note is marked paid only once none of its Approved
                                // items is left unpaid. Items in other statuses are not counted.
                                if (items == null || !items.Any())
                                {
                                    var goodsReceivedNote = await this._goodsReceivedNoteAppService.FindGoodsReceivedNoteAsync(goodsReceivedNoteItem.GoodsReceivedNoteId, serviceHeader);
                                    goodsReceivedNote.IsPaid = true;

                                    await this._goodsReceivedNoteAppService.UpdateGoodsReceivedNoteAsync(goodsReceivedNote, serviceHeader);
                                }
                            }
                        }
                    }


                    // Simple safety check
                    if (journals.Any())
                    {
                        // Nothing is posted when the invoice was rejected, since no journals were
                        // created in that branch.
                        this._journalEntryPostingService.BulkSave(serviceHeader, cb => { }, journals);
                    }
                }
            }
            return returnStatus;
        }

        /// <summary>
        /// Generate a workflow entry for this invoice entry.
        /// </summary>
        /// <param name="recordId"></param>
        /// <param name="employeeId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<bool> InitiateWorkflowAsync(Guid recordId, Guid employeeId, ServiceHeader serviceHeader)
        {
            // No workflow is raised for an invoice that does not exist. The method returns false.
            var model = await this.FindInvoiceAsync(recordId, serviceHeader);
            if (model != null)
            {
                var workflow = new WorkflowDTO
                {
                    RecordId = model.Id,
                    BranchId = model.BranchId,
                    SystemPermissionType = (int)Infrastructure.Crosscutting.Framework.Utils.SystemPermissionType.Post,
                    ReferenceNumber = model.ReferenceNumber
                };

                return this._workflowAppService.AddNewWorkflow(workflow, employeeId, serviceHeader);
            }

            return false;
        }




        /// <summary>
        /// This method is a passthrough to the invoiceitem repository Find method. 
        /// It returns the found invoiceitem object or null if not found. 
        /// </summary>
        /// <param name="invoiceItemId"></param>
        /// <returns></returns>
        public async Task<InvoiceItemDTO> FindInvoiceItemAsync(Guid invoiceItemId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                return await this._invoiceItemRepository.GetAsync<InvoiceItemDTO>(invoiceItemId, serviceHeader);
            }

        }

        /// <summary>
        /// This method encapsulates the invoiceitem repository call to find all. 
        /// Retrieves the whole aggregate from the database. 
        /// </summary>
        /// <returns></returns>
        public async Task<List<InvoiceItemDTO>> FindInvoiceItemsAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<InvoiceItem> spec = InvoiceItemSpecifications.DefaultSpec();
                return await _invoiceItemRepository.AllMatchingAsync<InvoiceItemDTO>(spec, serviceHeader);
            }
        }

        public async Task<List<InvoiceItemDTO>> FindInvoiceItemsByInvoiceIdAsync(Guid invoiceId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = InvoiceItemSpecifications.InvoiceItemWithInvoiceId(invoiceId);
                return await _invoiceItemRepository.AllMatchingAsync<InvoiceItemDTO>(spec, serviceHeader);
            }
        }

        public async Task<List<InvoiceItemDTO>> FindInvoiceItemsByGoodsReceivedNoteItemIdAsync(Guid goodsReceivedNoteItemId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = InvoiceItemSpecifications.InvoiceItemWithGoodsReceivedNoteItemId(goodsReceivedNoteItemId);
                return await _invoiceItemRepository.AllMatchingAsync<InvoiceItemDTO>(spec, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<InvoiceItemDTO>> FindInvoiceItemsByInvoiceIdFilterInPageAsync(Guid invoiceId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = InvoiceItemSpecifications.InvoiceItemByInvoiceIdWithText(invoiceId, text);
                List<String> orderings = new List<String> { "SequentialId" };

                return await _invoiceItemRepository.AllMatchingPagedAsync<InvoiceItemDTO>(
                    spec,
                    pageIndex, pageSize, orderings, true, serviceHeader);
            }
        }

        /// <summary>
        /// This method is a passthrough to the invoiceitem repository remove method.
        /// It encapsulates the database scope and also performs the saving to the database.
        /// It returns true if successful, false otherwise
        /// </summary>
        /// <param name="invoiceItems"></param>
        /// <returns></returns>
        public async Task<bool> RemoveInvoiceItemAsync(List<InvoiceItemDTO> invoiceItems, ServiceHeader serviceHeader)
        {
            // The first item's InvoiceId is used for the workflow check, so all items are assumed
            // to belong to the same invoice. An empty list fails on the null from FirstOrDefault.
            if (this._workflowAppService.IsWorkflowInProgress(invoiceItems.FirstOrDefault().InvoiceId, (int)Infrastructure.Crosscutting.Framework.Utils.SystemPermissionType.Post, serviceHeader))
            {
                throw new InvalidOperationException(string.Format("Workflow is in progress for this Invoice Ref# {0}", invoiceItems.FirstOrDefault().InvoiceReferenceNumber));
            }

            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                foreach (var invoiceItemDTO in invoiceItems)
                {
                    // Items with an empty Id have never been saved and are skipped. Ids that are
                    // not found are skipped without error.
                    if (invoiceItemDTO.Id != Guid.Empty)
                    {
                        var invoiceItem = await this._invoiceItemRepository.GetAsync(invoiceItemDTO.Id, serviceHeader);
                        if (invoiceItem != null)
                        {
                            this._invoiceItemRepository.Remove(invoiceItem, serviceHeader);
                        }
                    }
                }

                // Commit the changes
                var entitiesAffected = await scope.SaveChangesAsync(serviceHeader);
                return entitiesAffected > 0;
            }
        }

        /// <summary>
        /// This method will check if add or edit based on the presence of ID, 
        /// if empty then add else edit. 
        /// </summary>
        /// <param name="invoiceItems"></param>
        /// <returns></returns>
        public async Task<bool> UpdateInvoiceItemsAsync(Guid invoiceId, List<InvoiceItemDTO> invoiceItems, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                foreach (var invoiceItemDTO in invoiceItems)
                {
                    // An empty Id means a new line. It is attached to the invoiceId argument, not
                    // to the InvoiceId in the DTO.
                    if (invoiceItemDTO.Id == Guid.Empty)
                    {
                        var invoiceItem = InvoiceItemFactory.CreateInvoiceItem(
                            invoiceId, invoiceItemDTO.ItemRegisterId, invoiceItemDTO.GoodsReceivedNoteItemId,
                            invoiceItemDTO.Quantity, invoiceItemDTO.UnitCost, invoiceItemDTO.TotalCost, invoiceItemDTO.Status);

                        this._invoiceItemRepository.Add(invoiceItem, serviceHeader);
                    }
                    else
                    {
                        // A missing persisted item is not checked for null here.
                        var persisted = await this._invoiceItemRepository.GetAsync(invoiceItemDTO.Id, serviceHeader);
                        // The merge source keeps the stored invoice, item register and goods
                        // received note links, and takes quantity, costs and status from the DTO.
                        var invoiceItem = InvoiceItemFactory.CreateInvoiceItem(
                            persisted.InvoiceId, persisted.ItemRegisterId, persisted.GoodsReceivedNoteItemId,
                            invoiceItemDTO.Quantity, invoiceItemDTO.UnitCost, invoiceItemDTO.TotalCost, invoiceItemDTO.Status);
                        invoiceItem.InvoiceId = persisted.InvoiceId;

                        this._invoiceItemRepository.Merge(persisted, invoiceItem, serviceHeader);
                    }

                }

                // Commit the changes
                var entitiesAffected = await scope.SaveChangesAsync(serviceHeader);
                return entitiesAffected > 0;
            }
        }


        #endregion

    }
}
