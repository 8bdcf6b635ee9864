/*
 * Creates, updates, lists and deletes quotations and their line items. DTOs are turned into domain
 * entities through factories and saved through generic repositories. Each public method opens its
 * own DbContext scope from the injected factory. Writes use a writable scope and end in one
 * SaveChangesAsync call, whose affected-row count decides the result. Queries use a read-only
 * scope and project entities straight to DTOs. Paged queries all order by SequentialId and pass
 * true as the ordering flag, and no state is kept between calls beyond the three injected
 * dependencies.
 */
using Application.MainBoundedContext.DTO.ControlModule;
using Domain.MainBoundedContext.ControlModule.Aggregates.QuotationAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.QuotationItemAgg;
using Domain.Seedwork;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO;
using Infrastructure.Crosscutting.Framework.Utils;
using System.IO;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork.Specification;
using Application.MainBoundedContext.DTO.Extensions;

namespace Application.MainBoundedContext.ControlModule.Services
{
    /// <summary>
    /// Provides services for Quotation management
    /// </summary>
    public class QuotationAppService : IQuotationAppService
    {
        
        #region Instance Variables

        /// <summary>
        /// Supplies the unit-of-work scope that wraps every repository call in this class; each
        /// method creates and disposes its own scope.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Quotation> _quotationRepository;
        private readonly IRepository<QuotationItem> _quotationItemRepository;
            

        #endregion
        
        #region Constructors

        /// <summary>
        /// Every dependency is required: a null argument throws ArgumentNullException naming that
        /// parameter, before any field is assigned.
        /// </summary>
        public QuotationAppService(
            IDbContextScopeFactory dbContextScopeFactory,
            IRepository<Quotation> quotationRepository,
            IRepository<QuotationItem> quotationItemRepository
        )
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (quotationRepository == null)
                throw new ArgumentNullException("quotationRepository");

            if (quotationItemRepository == null)
                throw new ArgumentNullException("quotationItemRepository");
       
            this._dbContextScopeFactory = dbContextScopeFactory;
            this._quotationRepository = quotationRepository;
            this._quotationItemRepository = quotationItemRepository;
        }

        #endregion
        
        
        #region Public Methods
        
       public async Task<QuotationDTO> AddNewQuotationAsync(QuotationDTO quotationDTO, ServiceHeader serviceHeader)
       {
           // The DTO is projected to a binding model and validated before any scope opens. Any
           // error throws InvalidOperationException with all messages joined by new lines, so
           // invalid input never reaches the database.
           var bindingModel = quotationDTO.ProjectedAs<QuotationBindingModel>();
           bindingModel.ValidateAll();
           if (bindingModel.HasErrors)
               throw new InvalidOperationException(string.Join(Environment.NewLine, bindingModel.ErrorMessages));

           using (var dbContextScope = this._dbContextScopeFactory.Create())
           {
               var quotation = QuotationFactory.CreateQuotation(quotationDTO.BranchId, quotationDTO.SupplierId,
                   quotationDTO.QuotationDate, quotationDTO.Period, quotationDTO.ExpiryDate, quotationDTO.DocumentNumber,
                   quotationDTO.FileName, quotationDTO.FileTitle, quotationDTO.FileDescription,
                   quotationDTO.FileMIMEType, quotationDTO.Remarks);

               // The reference number is the table's current maximum plus one, computed in SQL
               // against the prefixed Quotations table. ISNULL turns the NULL maximum of an empty
               // table into 0, so the first quotation gets 1; if the maximum is 41, the new one
               // gets 42.
               quotation.ReferenceNumber = this._quotationRepository.DatabaseSqlQuery<int>(
                   $"SELECT ISNULL(MAX(ReferenceNumber),0) + 1 AS Expr1 FROM {DefaultSettings.Instance.TablePrefix}Quotations", serviceHeader).FirstOrDefault();

               // Both branches set the lock state explicitly, so the saved entity's lock always
               // matches the DTO's IsLocked flag.
               if (quotationDTO.IsLocked)
               {
                   quotation.Lock();
               }
               else
               {
                   quotation.UnLock();
               }
               this._quotationRepository.Add(quotation, serviceHeader);

               var result = await dbContextScope.SaveChangesAsync(serviceHeader);

               // Returns the new quotation projected back to a DTO only when the save reports at
               // least one affected row; otherwise returns null.
               return result > 0 ? quotation.ProjectedAs<QuotationDTO>() : null;
           }
       }

       /// <summary>
       /// Builds a fresh entity from the DTO's values and merges it onto the stored quotation with
       /// the same Id. If no quotation matches, nothing is merged, but SaveChangesAsync is still
       /// called and the method returns whether any rows were affected.
       /// </summary>
       public async Task<bool> UpdateQuotationAsync(QuotationDTO quotationDTO, ServiceHeader serviceHeader)
       {
           using (var dbContextScope = this._dbContextScopeFactory.Create())
           {
               var foundQuotation = await this._quotationRepository.GetAsync(quotationDTO.Id, serviceHeader);
               if (foundQuotation != null)
               {
                   var quotation = QuotationFactory.CreateQuotation(quotationDTO.BranchId, quotationDTO.SupplierId,
                       quotationDTO.QuotationDate, quotationDTO.Period, quotationDTO.ExpiryDate, quotationDTO.DocumentNumber,
                       quotationDTO.FileName, quotationDTO.FileTitle, quotationDTO.FileDescription,
                       quotationDTO.FileMIMEType, quotationDTO.Remarks);

                   // The stored reference number is copied onto the new values, so an update keeps
                   // the number assigned at creation and never reads one from the DTO.
                   quotation.ReferenceNumber = foundQuotation.ReferenceNumber;
                   if (quotationDTO.IsLocked)
                   {
                       quotation.Lock();
                   }
                   else
                   {
                       quotation.UnLock();
                   }

                   // Merge receives the stored entity first and the entity holding the incoming
                   // values second.
                   this._quotationRepository.Merge(foundQuotation, quotation, serviceHeader);
               }

               var result = await dbContextScope.SaveChangesAsync(serviceHeader);

               return result > 0;
           }
       }

       /// <summary>
       /// Returns every quotation, unfiltered and unpaged, projected to DTOs.
       /// </summary>
       public async Task<List<QuotationDTO>> FindQuotationsAsync(ServiceHeader serviceHeader)
       {
           using (var dbContextScope = this._dbContextScopeFactory.CreateReadOnly())
           {
               return await this._quotationRepository.GetAllAsync<QuotationDTO>(serviceHeader);
           }
       }

       public async Task<PageCollectionInfo<QuotationDTO>> FindQuotationsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
       {
           using (var dbContextScope = this._dbContextScopeFactory.CreateReadOnly())
           {
               // The default specification with SequentialId ordering gives the unfiltered paged
               // list, using the same ordering as the other paged queries.
               var specification = QuotationSpecifications.DefaultSpec();
               var orderingFields = new List<string>
               {
                   "SequentialId"
               };
               return await this._quotationRepository.AllMatchingPagedAsync<QuotationDTO>(specification, pageIndex, pageSize, orderingFields, true, serviceHeader);
           }
       }

       public async Task<PageCollectionInfo<QuotationDTO>> FindQuotationsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
       {
           using (var dbContextScope = this._dbContextScopeFactory.CreateReadOnly())
           {
               // Blank or whitespace-only text falls back to the default specification; any other
               // text is passed as-is to the reference-number filter.
               var specification = string.IsNullOrWhiteSpace(text) ? QuotationSpecifications.DefaultSpec() : QuotationSpecifications.QuotationByReferenceNumber(text);
               var orderingFields = new List<string>
               {
                   "SequentialId"
               };
               return await this._quotationRepository.AllMatchingPagedAsync<QuotationDTO>(specification, pageIndex, pageSize, orderingFields, true, serviceHeader);
           }
       }

       public async Task<PageCollectionInfo<QuotationDTO>> FindQuotationsBySupplierIdAsync(Guid supplierId, string text, int pageIndex, int pageSize, bool enforceValidity, ServiceHeader serviceHeader)
       {
           using (var dbContextScope = this._dbContextScopeFactory.CreateReadOnly())
           {
               // Text and the enforceValidity flag go to the specification unchanged, even when
               // the text is empty, so how they narrow the supplier's quotations is decided there.
               var specification = QuotationSpecifications.QuotationBySupplierIdWithText(supplierId, text, enforceValidity);
               var orderingFields = new List<string>
               {
                   "SequentialId"
               };
               return await this._quotationRepository.AllMatchingPagedAsync<QuotationDTO>(specification, pageIndex, pageSize, orderingFields, true, serviceHeader);
           }
       }
       
       public async Task<PageCollectionInfo<QuotationDTO>> FindQuotationsAsync(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
       {
           using (var dbContextScope = this._dbContextScopeFactory.CreateReadOnly())
           {
               // The text and both dates are handed to one combined specification; this method
               // does no range checking of its own.
               var specification = QuotationSpecifications.QuotationsWithDateRange(text, startDate, endDate);
               var orderingFields = new List<string>
               {
                   "SequentialId"
               };
               return await this._quotationRepository.AllMatchingPagedAsync<QuotationDTO>(specification, pageIndex, pageSize, orderingFields, true, serviceHeader);
           }
       }

       public async Task<QuotationDTO> FindQuotationAsync(Guid quotationId, ServiceHeader serviceHeader)
       {
           using (var dbContextScope = this._dbContextScopeFactory.CreateReadOnly())
           {
               // Looks up a single quotation by Id and returns it projected to a DTO.
               return await this._quotationRepository.GetAsync<QuotationDTO>(quotationId, serviceHeader);
           }
       }

       /// <summary>
       /// Only items whose Id is Guid.Empty are treated as new and added. Items that already have
       /// an Id are skipped, not updated. For example, with three items of which one has an empty
       /// Id, one row is added and the method returns true. With an empty list or no new items, the
       /// save still runs and normally returns false.
       /// </summary>
       public async Task<bool> UpdateQuotationItemsAsync(Guid quotationId, List<QuotationItemDTO> quotationItems,
           ServiceHeader serviceHeader)
       {
           using (var dbContextScope = this._dbContextScopeFactory.Create())
           {
               if (quotationItems.Any())
               {
                   foreach (var quotationItemDTO in quotationItems)
                   {
                       if (quotationItemDTO.Id == Guid.Empty)
                       {
                           var quotationItem = QuotationItemFactory.CreateQuotationItem(quotationId, quotationItemDTO.ItemRegisterId, quotationItemDTO.Quantity,
                                       quotationItemDTO.UnitCost, quotationItemDTO.TotalCost, quotationItemDTO.DaysToDeliver);
                           // The owning quotation's Id is set from the method argument, not from
                           // the item DTO.
                           quotationItem.QuotationId = quotationId;
                           this._quotationItemRepository.Add(quotationItem, serviceHeader);
                       }
                   }
               }

               // All new items are committed together in one save, so either the whole batch is
               // persisted in this call or the call fails.
               var result = await dbContextScope.SaveChangesAsync(serviceHeader);
               return result > 0;
           }
       }

       /// <summary>
       /// Returns every quotation item matched by the default specification, unpaged.
       /// </summary>
       public async Task<List<QuotationItemDTO>> FindQuotationItemsAsync(ServiceHeader serviceHeader)
        {
            using (var dbContextScope = this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = QuotationItemSpecifications.DefaultSpec();
                return await this._quotationItemRepository.AllMatchingAsync<QuotationItemDTO>(specification, serviceHeader);
            }
        }

        public async Task<List<QuotationItemDTO>> FindQuotationItemsByQuotationIdAsync(Guid quotationId, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = this._dbContextScopeFactory.CreateReadOnly())
            {
                // Returns all items belonging to one quotation, unpaged.
                var specification = QuotationItemSpecifications.QuotationItemWithQuotationId(quotationId);
                return await this._quotationItemRepository.AllMatchingAsync<QuotationItemDTO>(specification, serviceHeader);
            }
        }

       public async Task<PageCollectionInfo<QuotationItemDTO>> FindQuotationItemsByQuotationIdFilterInPageAsync(Guid quotationId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
       {
           using (var dbContextScope = this._dbContextScopeFactory.CreateReadOnly())
           {
               // The quotation Id and text are combined in one specification; results are paged
               // and ordered by SequentialId like the quotation queries.
               var specification = QuotationItemSpecifications.QuotationItemByQuotationIdWithText(quotationId, text);
               var orderingFields = new List<string>
               {
                   "SequentialId"
               };
               return await this._quotationItemRepository.AllMatchingPagedAsync<QuotationItemDTO>(specification, pageIndex, pageSize, orderingFields, true, serviceHeader);
           }
       }

       /// <summary>
       /// Items with an empty Id, or whose Id matches no stored item, are silently skipped. All
       /// found items are removed in one save, so the method returns true if at least one row was
       /// deleted.
       /// </summary>
       public async Task<bool> RemoveQuotationItemAsync(List<QuotationItemDTO> quotationItems, ServiceHeader serviceHeader)
       {
           using (var dbContextScope = this._dbContextScopeFactory.Create())
           {
               foreach (var quotationItemDTO in quotationItems)
               {
                   if (quotationItemDTO.Id != Guid.Empty)
                   {
                       // Each item is fetched by Id before removal, so Remove always receives a
                       // stored entity rather than one built from the DTO.
                       var foundQuotationItem = await this._quotationItemRepository.GetAsync(quotationItemDTO.Id, serviceHeader);
                       if (foundQuotationItem != null)
                       {
                           this._quotationItemRepository.Remove(foundQuotationItem, serviceHeader);
                       }
                   }
               }

               var result = await dbContextScope.SaveChangesAsync(serviceHeader);

               return result > 0;
           }
       }

        /// <summary>
        /// An empty Id skips the lookup entirely. The save still runs, and the method returns false
        /// whenever nothing was removed.
        /// </summary>
        public async Task<bool> RemoveQuotationItemAsync(Guid quotationItemId, ServiceHeader serviceHeader)
        {
            using (IDbContextScope dbContextScope = this._dbContextScopeFactory.Create())
            {
                if (quotationItemId != Guid.Empty)
                {
                    var foundQuotationItem = await this._quotationItemRepository.GetAsync(quotationItemId, serviceHeader);
                    if (foundQuotationItem != null)
                    {
                        this._quotationItemRepository.Remove(foundQuotationItem, serviceHeader);
                    }
                }

                var result = await dbContextScope.SaveChangesAsync(serviceHeader);
                return result > 0;
            }
        }

        #endregion

    }
}
