/*
 * Creates, updates and looks up mobile-to-bank collection mappings that tie a customer account to
 * a terminal, each holding an Address value object plus alert and lock flags. Unlike the direct
 * debit service, it works synchronously. Creation refuses an account that already has a mapping by
 * first querying by CustomerAccountId. It then assigns a numeric Code one above the current
 * maximum, read with a raw SQL query. Updates rebuild the entity from the DTO, keep the stored
 * Code and hand both to the repository's Merge. Queries use specifications in read-only scopes and
 * return null when nothing matches.
 */
namespace Application.MainBoundedContext.AccountsModule.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Valrezo.EntityFramework.Interfaces;

    using Infrastructure.Crosscutting.Framework.Utils;

    using Domain.Seedwork;
    using Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankCollectionAgg;

    using DTOs = Application.MainBoundedContext.DTO.AccountsModule;

    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.Extensions;
    using Domain.MainBoundedContext.ValueObjects;

    public class MobileToBankCollectionAppService : IMobileToBankCollectionAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<MobileToBankCollection> _mobileToBankCollectionRepository;
        public MobileToBankCollectionAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<MobileToBankCollection> mobileToBankCollectionRepository)
        {
            if (dbContextScopeFactory == null)     
                throw new ArgumentNullException("dbContextScopeFactory");

            if (mobileToBankCollectionRepository == null)
                throw new ArgumentNullException("mobileToBankCollectionRepository");

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._mobileToBankCollectionRepository = mobileToBankCollectionRepository;
        }
        public DTOs.MobileToBankCollectionDTO AddNewMobileToBankCollection(DTOs.MobileToBankCollectionDTO mobileToBankCollectionDTO, ServiceHeader serviceHeader)
        {
            // A mapping cannot be created without a customer account, so an empty
            // CustomerAccountId is treated like a null DTO.
            if (mobileToBankCollectionDTO == null || mobileToBankCollectionDTO.CustomerAccountId == Guid.Empty)
                return null;

            // The lookup opens and closes its own read-only scope before the writable scope below
            // is created.
            var mobileToBankCollectionDTOs = this.FindMobileToBankCollectionsByCustomerAccountId(mobileToBankCollectionDTO.CustomerAccountId, serviceHeader);

            // Any existing mapping for the account stops creation with an exception, so this
            // method never adds a second mapping for one account.
            if (mobileToBankCollectionDTOs != null && mobileToBankCollectionDTOs.Any())
                throw new InvalidOperationException("Sorry, but there exists a collection mapping for the selected account!");

            using (var scope = this._dbContextScopeFactory.Create())
            {
                // The nine address fields are passed in the Address constructor's parameter order;
                // swapping two strings here would store them in the wrong parts.
                var address = new Address(mobileToBankCollectionDTO.AddressAddressLine1, mobileToBankCollectionDTO.AddressAddressLine2,
                                                mobileToBankCollectionDTO.AddressStreet, mobileToBankCollectionDTO.AddressPostalCode, mobileToBankCollectionDTO.AddressCity,
                                                mobileToBankCollectionDTO.AddressEmail, mobileToBankCollectionDTO.AddressLandLine, mobileToBankCollectionDTO.AddressMobileLine,
                                                mobileToBankCollectionDTO.AddressInternet);

                var mobileToBankCollection = MobileToBankCollectionFactory.CreateMobileToBankCollection(mobileToBankCollectionDTO.CustomerAccountId,
                    mobileToBankCollectionDTO.MobileToBankTerminalId, mobileToBankCollectionDTO.Description, mobileToBankCollectionDTO.Reference, address);

                // Next code is the table's maximum Code plus one; ISNULL turns an empty table into
                // 0, so the first mapping gets 1 and a table whose highest code is 7 gives 8. The
                // table name is TablePrefix followed by the repository's pluralized name, and the
                // int result is narrowed to short.
                mobileToBankCollection.Code = (short)this._mobileToBankCollectionRepository.DatabaseSqlQuery<int>(string.Format(
                "SELECT ISNULL(MAX(Code),0) + 1 AS Expr1 FROM {0}{1}", DefaultSettings.Instance.TablePrefix, this._mobileToBankCollectionRepository.Pluralize()),
                   serviceHeader).FirstOrDefault();

                // The factory does not take the alert flags, so they are copied from the DTO after
                // construction.
                mobileToBankCollection.ReceiveTextAlert = mobileToBankCollectionDTO.ReceiveTextAlert;
                mobileToBankCollection.ReceiveEmailAlert = mobileToBankCollectionDTO.ReceiveEmailAlert;

                // Lock or UnLock is called either way, so the entity's lock state always follows
                // the DTO's IsLocked value.
                if (mobileToBankCollectionDTO.IsLocked)
                    mobileToBankCollection.Lock();
                else
                    mobileToBankCollection.UnLock();

                this._mobileToBankCollectionRepository.Add(mobileToBankCollection, serviceHeader);

                scope.SaveChanges(serviceHeader);

                return mobileToBankCollection.ProjectedAs<DTOs.MobileToBankCollectionDTO>();
            }
        }

        /// <summary>
        /// Needs both the Id, to find the stored record, and a CustomerAccountId to rebuild it; no
        /// lookup by customer account is done here.
        /// </summary>
        public bool UpdateMobileToBankCollection(DTOs.MobileToBankCollectionDTO mobileToBankCollectionDTO, ServiceHeader serviceHeader)
        {
            if (mobileToBankCollectionDTO == null || mobileToBankCollectionDTO.Id == Guid.Empty ||
                mobileToBankCollectionDTO.CustomerAccountId == Guid.Empty)
                return false;

            using (var scope = this._dbContextScopeFactory.Create())
            {
                var mobileToBankCollection = this._mobileToBankCollectionRepository.Get(mobileToBankCollectionDTO.Id, serviceHeader);

                if (mobileToBankCollection != null)
                {
                    var address = new Address(mobileToBankCollectionDTO.AddressAddressLine1, mobileToBankCollectionDTO.AddressAddressLine2,
                                                mobileToBankCollectionDTO.AddressStreet, mobileToBankCollectionDTO.AddressPostalCode, mobileToBankCollectionDTO.AddressCity,
                                                mobileToBankCollectionDTO.AddressEmail, mobileToBankCollectionDTO.AddressLandLine, mobileToBankCollectionDTO.AddressMobileLine,
                                                mobileToBankCollectionDTO.AddressInternet);

                    var updatedMobileToBankCollection = MobileToBankCollectionFactory.CreateMobileToBankCollection(mobileToBankCollectionDTO.CustomerAccountId,
                                                    mobileToBankCollectionDTO.MobileToBankTerminalId, mobileToBankCollectionDTO.Description, mobileToBankCollectionDTO.Reference, address);
                    
                    // The Code comes from the stored entity, not the DTO, so the number assigned
                    // at creation survives the merge.
                    updatedMobileToBankCollection.Code = mobileToBankCollection.Code;
                    updatedMobileToBankCollection.ReceiveTextAlert = mobileToBankCollectionDTO.ReceiveTextAlert;
                    updatedMobileToBankCollection.ReceiveEmailAlert = mobileToBankCollectionDTO.ReceiveEmailAlert;

                    if (mobileToBankCollectionDTO.IsLocked)
                        updatedMobileToBankCollection.Lock();
                    else
                        updatedMobileToBankCollection.UnLock();

                    this._mobileToBankCollectionRepository.Merge(mobileToBankCollection, updatedMobileToBankCollection, serviceHeader);

                    // Zero or more changed rows gives true, so true means the save finished
                    // without throwing.
                    return scope.SaveChanges(serviceHeader) >= 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the first projected match for the code; if several records shared a code, the
        /// one returned depends on the repository's ordering.
        /// </summary>
        public DTOs.MobileToBankCollectionDTO FindMobileToBankCollection(int code, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly())
            {
                var spec = MobileToBankCollectionSpecifications.MobileToBankCollectionWithCode(code);

                var mobileToBankCollections = this._mobileToBankCollectionRepository.AllMatching(spec, serviceHeader);

                if (mobileToBankCollections != null && mobileToBankCollections.Any())
                    return mobileToBankCollections.ProjectedAsCollection<DTOs.MobileToBankCollectionDTO>()[0];

                return null;
            }
        }

        /// <summary>
        /// Also serves as the duplicate check in AddNewMobileToBankCollection. It returns null for
        /// an empty id or when nothing matches, and never returns an empty list.
        /// </summary>
        public List<DTOs.MobileToBankCollectionDTO> FindMobileToBankCollectionsByCustomerAccountId(Guid customerAccountId, ServiceHeader serviceHeader)
        {
            if (customerAccountId == Guid.Empty)
                return null;

            using (var scope = this._dbContextScopeFactory.CreateReadOnly())
            {
                var spec = MobileToBankCollectionSpecifications.MobileToBankCollectionWithCustomerAccountId(customerAccountId);
                var mobileToBankCollections = this._mobileToBankCollectionRepository.AllMatching(spec, serviceHeader);

                if (mobileToBankCollections != null && mobileToBankCollections.Any())
                    return mobileToBankCollections.ProjectedAsCollection<DTOs.MobileToBankCollectionDTO>();

                return null;
            }
        }

        /// <summary>
        /// Full-text paged search sorted by SequentialId. It passes true as the paging flag, where
        /// the direct debit paged queries pass false.
        /// </summary>
        public PageCollectionInfo<DTOs.MobileToBankCollectionDTO> FindMobileToBankCollections(string text, int mobileToBankCollectionFilter,
            int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly())
            {
                var spec = MobileToBankCollectionSpecifications.MobileToBankCollectionFullText(text, mobileToBankCollectionFilter);

                var sortings = new List<string>() { "SequentialId" };

                var pagedCategoryCollection = this._mobileToBankCollectionRepository.AllMatchingPaged(spec,
                    pageIndex, pageSize, sortings, true, serviceHeader);

                if (pagedCategoryCollection != null)
                {
                    // Only the current page is projected, while ItemsCount keeps the repository's
                    // total across all pages.
                    var projectedPagedMobileToBankCollectionCollection = pagedCategoryCollection.PageCollection.ProjectedAsCollection<DTOs.MobileToBankCollectionDTO>();

                    var pagedMobileToBankCollectionCollection = new PageCollectionInfo<DTOs.MobileToBankCollectionDTO>()
                    {
                        PageCollection = projectedPagedMobileToBankCollectionCollection,
                        ItemsCount = pagedCategoryCollection.ItemsCount
                    };

                    return pagedMobileToBankCollectionCollection;
                }

                return null;
            }
        }
    }
}
