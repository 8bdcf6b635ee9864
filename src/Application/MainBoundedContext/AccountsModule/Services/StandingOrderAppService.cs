/*
 * Creates, edits, unlocks and queries standing orders, and marks their history entries as
 * disregarded, converting between DTOs and domain entities. Each write method opens a unit-of-work
 * scope from the factory, loads or builds entities through the repositories, and commits once with
 * SaveChanges. Each public read method opens a read-only scope, selects rows with a specification,
 * projects them to DTOs and, when asked, has the customer account service fill in product
 * descriptions. The add path first calls a read method to reject a second order with the same
 * accounts, trigger and credit type. The disregard path calls a private history lookup and then
 * reloads each entity so it can be changed. List-returning finders give null rather than an empty
 * list when nothing matches, so callers must null-check.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.AccountsModule.Aggregates.StandingOrderAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.StandingOrderHistoryAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Valrezo.EntityFramework.Interfaces;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Crosscutting.Framework.Extensions;
using Domain.MainBoundedContext.ValueObjects;

#endregion

namespace Application.MainBoundedContext.AccountsModule.Services
{
    /// <summary>
    /// Application service over two repositories, standing orders and their histories, plus the
    /// customer account service, which is used only to enrich DTOs with product descriptions.
    /// </summary>
    public class StandingOrderAppService : IStandingOrderAppService
    {
        /// <summary>
        /// Supplies the unit-of-work scopes. Writable scopes wrap every change and read-only scopes
        /// wrap every query, and each method disposes its scope before returning.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<StandingOrder> _standingOrderRepository;
        private readonly IRepository<StandingOrderHistory> _standingOrderHistoryRepository;
        /// <summary>
        /// Used only through FetchCustomerAccountsProductDescription, which every public finder
        /// calls when includeProductDescription is true.
        /// </summary>
        private readonly ICustomerAccountAppService _customerAccountAppService;

        /// <summary>
        /// All four dependencies are required. A null argument fails fast with
        /// ArgumentNullException naming the parameter, so no method has to null-check the fields
        /// later.
        /// </summary>
        public StandingOrderAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<StandingOrder> standingOrderRepository, IRepository<StandingOrderHistory> standingOrderHistoryRepository, ICustomerAccountAppService customerAccountAppService)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (standingOrderRepository == null)
                throw new ArgumentNullException("standingOrderRepository");
            if (standingOrderHistoryRepository == null)
                throw new ArgumentNullException("standingOrderHistoryRepository");
            if (customerAccountAppService == null)
                throw new ArgumentNullException("customerAccountAppService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _standingOrderRepository = standingOrderRepository;
            _standingOrderHistoryRepository = standingOrderHistoryRepository;
            _customerAccountAppService = customerAccountAppService;
        }

        #region IStandingOrderAppService Members

        #region Schema Methods

        /// <summary>
        /// Returns the saved order projected back to a DTO. Returns null when the input is null or
        /// when SaveChanges reports zero rows written.
        /// </summary>
        public StandingOrderDTO AddNewStandingOrder(StandingOrderDTO standingOrderDTO, ServiceHeader serviceHeader)
        {
            // A null DTO skips all work and falls through to the final return null rather than
            // throwing.
            if (standingOrderDTO != null)
            {
                // Find similar Standing Order
                List<StandingOrderDTO> similarStandingOrderDTOs = FindStandingOrders(standingOrderDTO.BenefactorCustomerAccountId, standingOrderDTO.BeneficiaryCustomerAccountId, standingOrderDTO.Trigger, serviceHeader);
                // The finder returns null when no order matches the benefactor, beneficiary and
                // trigger, hence the null test. A match counts as a duplicate only if its
                // CreditTypeId also equals the new one, so two orders with the same accounts and
                // trigger but different credit types are both accepted. The check runs in the
                // finder's own read-only scope, before the writable scope below is opened.
                if (similarStandingOrderDTOs != null && similarStandingOrderDTOs.Any(x => x.CreditTypeId == standingOrderDTO.CreditTypeId))
                    throw new InvalidOperationException(string.Format("Sorry, but a standing order with trigger '{0}' already exists!", ((StandingOrderTrigger)standingOrderDTO.Trigger).GetDescription()));

                using (var uow = _dbContextScopeFactory.Create())
                {
                    // The DTO's flat fields are grouped into the Duration, Schedule and Charge
                    // value objects that the factory takes in place of separate arguments.
                    Duration duration = new Duration(standingOrderDTO.DurationStartDate, standingOrderDTO.DurationEndDate);
                    Schedule schedule = new Schedule(standingOrderDTO.ScheduleFrequency, standingOrderDTO.ScheduleRebaseDueDate, standingOrderDTO.ScheduleUseStartDate);
                    Charge charge = new Charge(standingOrderDTO.ChargeType, standingOrderDTO.ChargePercentage, standingOrderDTO.ChargeFixedAmount);

                    // For loan beneficiaries the caller's PaymentPerPeriod is discarded and
                    // rebuilt from the rounded parts. For example, if rounding leaves Principal at
                    // 100.00 and Interest at 5.01, PaymentPerPeriod becomes 105.01 whatever was
                    // sent. The DTO passed in is changed in place, so the caller sees the rounded
                    // values afterwards.
                    if (standingOrderDTO.BeneficiaryProductProductCode == (int)ProductCode.Loan) // Loan Product
                    {
                        // Rounding uses the beneficiary product's rounding type with 2 as the
                        // second argument. Principal and Interest are rounded separately before
                        // they are summed.
                        standingOrderDTO.Principal = standingOrderDTO.Principal.ApplyRounding(standingOrderDTO.BeneficiaryProductRoundingType, 2);
                        standingOrderDTO.Interest = standingOrderDTO.Interest.ApplyRounding(standingOrderDTO.BeneficiaryProductRoundingType, 2);
                        standingOrderDTO.PaymentPerPeriod = standingOrderDTO.Principal + standingOrderDTO.Interest;
                    }

                    // The fuzzy amounts, remarks and chargeable flag pass straight through from
                    // the DTO. Only the loan case above alters any amount.
                    var newStandingOrder = StandingOrderFactory.CreateStandingOrder(standingOrderDTO.BenefactorCustomerAccountId, standingOrderDTO.BeneficiaryCustomerAccountId, standingOrderDTO.CreditTypeId
                        , duration, schedule, charge, standingOrderDTO.Trigger, standingOrderDTO.PaymentPerPeriod, standingOrderDTO.Principal
                        , standingOrderDTO.Interest, standingOrderDTO.FuzzyPaymentPerPeriod, standingOrderDTO.FuzzyPrincipal, standingOrderDTO.FuzzyInterest, standingOrderDTO.Remarks, standingOrderDTO.Chargeable);
                    // The lock state is set explicitly in both branches, so the entity always
                    // matches the DTO's IsLocked flag whatever the factory's starting state is.
                    if (standingOrderDTO.IsLocked)
                        newStandingOrder.Lock();
                    else
                        newStandingOrder.UnLock();

                    _standingOrderRepository.Add(newStandingOrder, serviceHeader);

                    // The entity is projected only after a successful save, so the returned DTO
                    // reflects the state that was committed.
                    return uow.SaveChanges(serviceHeader) > 0 ? newStandingOrder.ProjectedAs<StandingOrderDTO>() : null;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false only for a null DTO or an empty Id. Otherwise the result comes from
        /// SaveChanges.
        /// </summary>
        public bool UpdateStandingOrder(StandingOrderDTO standingOrderDTO, ServiceHeader serviceHeader)
        {
            if (standingOrderDTO == null || standingOrderDTO.Id == Guid.Empty)
                return false;

            using (var uow = _dbContextScopeFactory.Create())
            {
                // The stored order is loaded inside the writable scope so that Merge below acts on
                // a tracked entity.
                var standingOrderToUpdate = _standingOrderRepository.Get(standingOrderDTO.Id, serviceHeader);
                // If no order has this Id, nothing is merged, but SaveChanges still runs. Because
                // the test is >= 0, a count of zero still yields true.
                if (standingOrderToUpdate != null)
                {
                    // This applies only to the save-for-a-declared-period trigger, and only when
                    // the start date is being changed. A stored start that is already in the past
                    // can be saved again unchanged. A new start of today passes, because
                    // DateTime.Today is midnight and only earlier values are refused.
                    if (standingOrderDTO.Trigger == (int)StandingOrderTrigger.SaveForADeclaredPeriod && standingOrderToUpdate.Duration.StartDate != standingOrderDTO.DurationStartDate && standingOrderDTO.DurationStartDate < DateTime.Today)
                        throw new InvalidOperationException("The start date must not be less than today!");

                    // These steps mirror AddNewStandingOrder: the value objects are built, loan
                    // amounts are rounded and resummed, and a fresh entity is built by the
                    // factory. A change to either path's rules usually belongs in both.
                    Duration duration = new Duration(standingOrderDTO.DurationStartDate, standingOrderDTO.DurationEndDate);
                    Schedule schedule = new Schedule(standingOrderDTO.ScheduleFrequency, standingOrderDTO.ScheduleRebaseDueDate, standingOrderDTO.ScheduleUseStartDate);
                    Charge charge = new Charge(standingOrderDTO.ChargeType, standingOrderDTO.ChargePercentage, standingOrderDTO.ChargeFixedAmount);

                    if (standingOrderDTO.BeneficiaryProductProductCode == (int)ProductCode.Loan) // Loan Product
                    {
                        standingOrderDTO.Principal = standingOrderDTO.Principal.ApplyRounding(standingOrderDTO.BeneficiaryProductRoundingType, 2);
                        standingOrderDTO.Interest = standingOrderDTO.Interest.ApplyRounding(standingOrderDTO.BeneficiaryProductRoundingType, 2);
                        standingOrderDTO.PaymentPerPeriod = standingOrderDTO.Principal + standingOrderDTO.Interest;
                    }

                    // This entity is never added to the repository. It only carries the new values
                    // into Merge against the loaded order.
                    var newStandingOrder = StandingOrderFactory.CreateStandingOrder(standingOrderDTO.BenefactorCustomerAccountId, standingOrderDTO.BeneficiaryCustomerAccountId, standingOrderDTO.CreditTypeId
                        , duration, schedule, charge, standingOrderDTO.Trigger, standingOrderDTO.PaymentPerPeriod, standingOrderDTO.Principal
                        , standingOrderDTO.Interest, standingOrderDTO.FuzzyPaymentPerPeriod, standingOrderDTO.FuzzyPrincipal, standingOrderDTO.FuzzyInterest, standingOrderDTO.Remarks, standingOrderDTO.Chargeable);
                    if (standingOrderDTO.IsLocked)
                        newStandingOrder.Lock();
                    else
                        newStandingOrder.UnLock();

                    // Merge takes the loaded entity and the freshly built one together. The later
                    // SaveChanges commits whatever it marks on the tracked order.
                    _standingOrderRepository.Merge(standingOrderToUpdate, newStandingOrder, serviceHeader);
                }
                return uow.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Every listed order is unlocked in one scope with a single SaveChanges, so they are
        /// committed together. Returns false for a null or empty list, and otherwise true when the
        /// save count is zero or more.
        /// </summary>
        public bool UnlockStandingOrders(List<StandingOrderDTO> standingOrderDTOs, string remarks, ServiceHeader serviceHeader)
        {
            if (standingOrderDTOs != null && standingOrderDTOs.Any())
            {
                using (var uow = _dbContextScopeFactory.Create())
                {
                    foreach (var standingOrderDTO in standingOrderDTOs)
                    {
                        // Only the DTO's Id is read. The other DTO fields, including IsLocked, are
                        // ignored and the stored entity is the source of truth.
                        var standingOrderToUpdate = _standingOrderRepository.Get(standingOrderDTO.Id, serviceHeader);
                        // Ids with no stored order are skipped silently instead of failing the
                        // batch.
                        if (standingOrderToUpdate != null)
                        {
                            // Orders that are already unlocked keep their existing remarks. Only
                            // orders that were locked get the new remarks and are unlocked.
                            if (standingOrderToUpdate.IsLocked)
                            {
                                standingOrderToUpdate.Remarks = remarks;
                                standingOrderToUpdate.UnLock();
                            }
                        }
                    }

                    return uow.SaveChanges(serviceHeader) >= 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Flags every history entry created by one transaction origin as disregarded and records
        /// who did it and when. Returns false for an empty identifier, and otherwise the outcome of
        /// the single save.
        /// </summary>
        public bool DisregardStandingOrderHistory(Guid transactionOriginIdentifier, ServiceHeader serviceHeader)
        {
            var result = false;

            if (transactionOriginIdentifier != Guid.Empty)
            {
                using (var uow = _dbContextScopeFactory.Create())
                {
                    // The private lookup opens its own read-only scope inside this writable one.
                    // It returns only DTOs, so each entry's Id is used below to reload the entity
                    // for change.
                    var standingOrderHistoryDTOs = FindStandingOrderHistories(transactionOriginIdentifier, serviceHeader);
                    if (standingOrderHistoryDTOs != null && standingOrderHistoryDTOs.Any())
                    {
                        foreach (var standingOrderHistoryDTO in standingOrderHistoryDTOs)
                        {
                            // Reloading through the repository inside the writable scope gives a
                            // tracked entity, so the property changes below are picked up by
                            // SaveChanges.
                            var standingOrderHistory = _standingOrderHistoryRepository.Get(standingOrderHistoryDTO.Id, serviceHeader);
                            if (standingOrderHistory != null)
                            {
                                standingOrderHistory.Disregard = true;
                                // The disregarding user is taken from the service header's
                                // ApplicationUserName. The time is local DateTime.Now, not UTC.
                                standingOrderHistory.DisregardedBy = serviceHeader.ApplicationUserName;
                                standingOrderHistory.DisregardedDate = DateTime.Now;
                            }
                        }
                    }
                    // SaveChanges runs even when no histories were found, so a valid identifier
                    // with no matches still yields true.
                    result = uow.SaveChanges(serviceHeader) >= 0;
                }
            }

            return result;
        }
        #endregion

        #region Read Methods
        /// <summary>
        /// Loads every standing order with no filter and no paging. Returns null when the
        /// repository gives none.
        /// </summary>
        public List<StandingOrderDTO> FindStandingOrders(ServiceHeader serviceHeader, bool includeProductDescription = false)
        {
            using (var uow = _dbContextScopeFactory.CreateReadOnly())
            {
                var standingOrders = _standingOrderRepository.GetAll(serviceHeader);
                if (standingOrders != null && standingOrders.Any())
                {
                    var standingOrderDTOs = standingOrders.ProjectedAsCollection<StandingOrderDTO>();
                    if (includeProductDescription)
                        _customerAccountAppService.FetchCustomerAccountsProductDescription(standingOrderDTOs, serviceHeader, true);
                    return standingOrderDTOs;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns one page of all orders matched by the default specification, ordered by
        /// SequentialId, with ItemsCount carrying the total reported by the repository, not the
        /// page size.
        /// </summary>
        public PageCollectionInfo<StandingOrderDTO> FindStandingOrders(int pageIndex, int pageSize, ServiceHeader serviceHeader, bool includeProductDescription = false)
        {
            using (var uow = _dbContextScopeFactory.CreateReadOnly())
            {
                var spec = StandingOrderSpecifications.DefaultSpec();
                var sorting = new List<string> { "SequentialId" };
                var results = _standingOrderRepository.AllMatchingPaged(spec, pageIndex, pageSize, sorting, true, serviceHeader);

                // Only a null paged result gives null. An empty page still comes back as a
                // PageCollectionInfo with an empty collection.
                if (results != null)
                {
                    var standingOrderDTOs = results.PageCollection.ProjectedAsCollection<StandingOrderDTO>();
                    var itemsCount = results.ItemsCount;
                    if (includeProductDescription)
                        _customerAccountAppService.FetchCustomerAccountsProductDescription(standingOrderDTOs, serviceHeader, true);

                    return new PageCollectionInfo<StandingOrderDTO>()
                    {
                        PageCollection = standingOrderDTOs,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Paged full-text search. The text, the two filter codes and the exclude-locked flag are
        /// all handed to the specification, which decides how each is applied.
        /// </summary>
        public PageCollectionInfo<StandingOrderDTO> FindStandingOrders(string text, int customerAccountFilter, int customerFilter, int pageIndex, int pageSize, bool excludeLocked, ServiceHeader serviceHeader, bool includeProductDescription = false)
        {
            using (var uow = _dbContextScopeFactory.CreateReadOnly())
            {
                var spec = StandingOrderSpecifications.StandingOrderFullText(text, customerAccountFilter, customerFilter, excludeLocked);
                var sorting = new List<string> { "SequentialId" };
                // The sort key and flag match the other paged finders, so every paged query orders
                // by SequentialId in the same way.
                var results = _standingOrderRepository.AllMatchingPaged(spec, pageIndex, pageSize, sorting, true, serviceHeader);

                if (results != null)
                {
                    var standingOrderDTOs = results.PageCollection.ProjectedAsCollection<StandingOrderDTO>();
                    var itemsCount = results.ItemsCount;
                    if (includeProductDescription)
                        _customerAccountAppService.FetchCustomerAccountsProductDescription(standingOrderDTOs, serviceHeader, true);

                    return new PageCollectionInfo<StandingOrderDTO>()
                    {
                        PageCollection = standingOrderDTOs,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Same paged search as the overload above, but the specification also takes a trigger and
        /// has no exclude-locked option.
        /// </summary>
        public PageCollectionInfo<StandingOrderDTO> FindStandingOrders(int trigger, string text, int customerAccountFilter, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader, bool includeProductDescription = false)
        {
            using (var uow = _dbContextScopeFactory.CreateReadOnly())
            {
                var spec = StandingOrderSpecifications.StandingOrderFullText(trigger, text, customerAccountFilter, customerFilter);
                var sorting = new List<string> { "SequentialId" };
                var results = _standingOrderRepository.AllMatchingPaged(spec, pageIndex, pageSize, sorting, true, serviceHeader);

                if (results != null)
                {
                    var standingOrderDTOs = results.PageCollection.ProjectedAsCollection<StandingOrderDTO>();
                    var itemsCount = results.ItemsCount;
                    if (includeProductDescription)
                        _customerAccountAppService.FetchCustomerAccountsProductDescription(standingOrderDTOs, serviceHeader, true);

                    return new PageCollectionInfo<StandingOrderDTO>()
                    {
                        PageCollection = standingOrderDTOs,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Pages through the history entries of one standing order. An empty order Id returns null
        /// without opening a scope.
        /// </summary>
        public PageCollectionInfo<StandingOrderHistoryDTO> FindStandingOrderHistory(Guid standingOrderId, int pageIndex, int pageSize, ServiceHeader serviceHeader, bool includeProductDescription = false)
        {
            if (standingOrderId != Guid.Empty)
            {
                using (var uow = _dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = StandingOrderHistorySpecifications.StandingOrderHistoryWithStandingOrderId(standingOrderId);
                    var sorting = new List<string> { "SequentialId" };
                    var results = _standingOrderHistoryRepository.AllMatchingPaged(spec, pageIndex, pageSize, sorting, true, serviceHeader);

                    if (results != null)
                    {
                        var standingOrderHistoryDTOs = results.PageCollection.ProjectedAsCollection<StandingOrderHistoryDTO>();
                        var itemsCount = results.ItemsCount;
                        if (includeProductDescription)
                            _customerAccountAppService.FetchCustomerAccountsProductDescription(standingOrderHistoryDTOs, serviceHeader, true);

                        return new PageCollectionInfo<StandingOrderHistoryDTO>()
                        {
                            PageCollection = standingOrderHistoryDTOs,
                            ItemsCount = itemsCount
                        };
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for an empty Id or when no order has it.
        /// </summary>
        public StandingOrderDTO FindStandingOrder(Guid standingOrderId, ServiceHeader serviceHeader, bool includeProductDescription = false)
        {
            if (standingOrderId != Guid.Empty)
            {
                using (var uow = _dbContextScopeFactory.CreateReadOnly())
                {
                    var standingOrder = _standingOrderRepository.Get(standingOrderId, serviceHeader);
                    if (standingOrder != null)
                    {
                        var standingOrderDTO = standingOrder.ProjectedAs<StandingOrderDTO>();
                        if (includeProductDescription)
                            _customerAccountAppService.FetchCustomerAccountsProductDescription(new List<StandingOrderDTO>() { standingOrderDTO }, serviceHeader, true);
                        return standingOrderDTO;
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// The benefactor account Id is nullable and is passed to the specification as given. The
        /// beneficiary Id has no empty-Guid guard here, unlike the ById finders below.
        /// </summary>
        public List<StandingOrderDTO> FindStandingOrders(Guid? benefactorCustomerAccountId, Guid beneficiaryCustomerAccountId, ServiceHeader serviceHeader, bool includeProductDescription = false)
        {
            using (var uow = _dbContextScopeFactory.CreateReadOnly())
            {
                var spec = StandingOrderSpecifications.StandingOrderWithBenefactorCustomerAccountIdAndBeneficiaryCustomerAccountId(benefactorCustomerAccountId, beneficiaryCustomerAccountId);
                var standingOrders = _standingOrderRepository.AllMatching(spec, serviceHeader);
                if (standingOrders != null && standingOrders.Any())
                {
                    var standingOrderDTOs = standingOrders.ProjectedAsCollection<StandingOrderDTO>();
                    if (includeProductDescription)
                        _customerAccountAppService.FetchCustomerAccountsProductDescription(standingOrderDTOs, serviceHeader, true);

                    return standingOrderDTOs;
                }

                return null;
            }
        }

        /// <summary>
        /// AddNewStandingOrder uses this overload for its duplicate check. It returns null when
        /// nothing matches, and that caller tests for null.
        /// </summary>
        public List<StandingOrderDTO> FindStandingOrders(Guid? benefactorCustomerAccountId, Guid beneficiaryCustomerAccountId, int trigger, ServiceHeader serviceHeader, bool includeProductDescription = false)
        {
            using (var uow = _dbContextScopeFactory.CreateReadOnly())
            {
                var spec = StandingOrderSpecifications.StandingOrderWithBenefactorCustomerAccountIdAndBeneficiaryCustomerAccountIdAndTrigger(benefactorCustomerAccountId, beneficiaryCustomerAccountId, trigger);
                var standingOrders = _standingOrderRepository.AllMatching(spec, serviceHeader);
                if (standingOrders != null && standingOrders.Any())
                {
                    var standingOrderDTOs = standingOrders.ProjectedAsCollection<StandingOrderDTO>();
                    if (includeProductDescription)
                        _customerAccountAppService.FetchCustomerAccountsProductDescription(standingOrderDTOs, serviceHeader, true);

                    return standingOrderDTOs;
                }

                return null;
            }
        }

        /// <summary>
        /// Filters by the benefactor customer and by the product code of the benefactor account's
        /// type. An empty customer Id returns null before any query.
        /// </summary>
        public List<StandingOrderDTO> FindStandingOrdersByBenefactorCustomerId(Guid benefactorCustomerId, int benefactorCustomerAccountTypeProductCode, ServiceHeader serviceHeader, bool includeProductDescription = false)
        {
            if (benefactorCustomerId != Guid.Empty)
            {
                using (var uow = _dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = StandingOrderSpecifications.StandingOrderWithBenefactorCustomerIdAndBenefactorCustomerAccountCustomerAccountTypeProductCode(benefactorCustomerId, benefactorCustomerAccountTypeProductCode);
                    var standingOrders = _standingOrderRepository.AllMatching(spec, serviceHeader);
                    if (standingOrders != null && standingOrders.Any())
                    {
                        var standingOrderDTOs = standingOrders.ProjectedAsCollection<StandingOrderDTO>();
                        if (includeProductDescription)
                            _customerAccountAppService.FetchCustomerAccountsProductDescription(standingOrderDTOs, serviceHeader, true);

                        return standingOrderDTOs;
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the other finders, includeProductDescription has no default value here, so every
        /// caller must pass it.
        /// </summary>
        public List<StandingOrderDTO> FindStandingOrdersByBeneficiaryCustomerId(Guid beneficiaryCustomerId, ServiceHeader serviceHeader, bool includeProductDescription)
        {
            if (beneficiaryCustomerId != Guid.Empty)
            {
                using (var uow = _dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = StandingOrderSpecifications.StandingOrderWithBeneficiaryCustomerId(beneficiaryCustomerId);
                    var standingOrders = _standingOrderRepository.AllMatching(spec, serviceHeader);
                    if (standingOrders != null && standingOrders.Any())
                    {
                        var standingOrderDTOs = standingOrders.ProjectedAsCollection<StandingOrderDTO>();
                        if (includeProductDescription)
                            _customerAccountAppService.FetchCustomerAccountsProductDescription(standingOrderDTOs, serviceHeader, true);

                        return standingOrderDTOs;
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns every order whose benefactor is the given account, or null for an empty Id or no
        /// match.
        /// </summary>
        public List<StandingOrderDTO> FindStandingOrdersByBenefactorCustomerAccountId(Guid benefactorCustomerAccountId, ServiceHeader serviceHeader, bool includeProductDescription = false)
        {
            if (benefactorCustomerAccountId != Guid.Empty)
            {
                using (var uow = _dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = StandingOrderSpecifications.StandingOrderWithBenefactorCustomerAccountId(benefactorCustomerAccountId);
                    var standingOrders = _standingOrderRepository.AllMatching(spec, serviceHeader);
                    if (standingOrders != null && standingOrders.Any())
                    {
                        var standingOrderDTOs = standingOrders.ProjectedAsCollection<StandingOrderDTO>();
                        if (includeProductDescription)
                            _customerAccountAppService.FetchCustomerAccountsProductDescription(standingOrderDTOs, serviceHeader, true);

                        return standingOrderDTOs;
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns every order paying into the given beneficiary account, or null for an empty Id
        /// or no match.
        /// </summary>
        public List<StandingOrderDTO> FindStandingOrdersByBeneficiaryCustomerAccountId(Guid beneficiaryCustomerAccountId, ServiceHeader serviceHeader, bool includeProductDescription = false)
        {
            if (beneficiaryCustomerAccountId != Guid.Empty)
            {
                using (var uow = _dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = StandingOrderSpecifications.StandingOrderWithBeneficiaryCustomerAccountId(beneficiaryCustomerAccountId);
                    var standingOrders = _standingOrderRepository.AllMatching(spec, serviceHeader);
                    if (standingOrders != null && standingOrders.Any())
                    {
                        var standingOrderDTOs = standingOrders.ProjectedAsCollection<StandingOrderDTO>();
                        if (includeProductDescription)
                            _customerAccountAppService.FetchCustomerAccountsProductDescription(standingOrderDTOs, serviceHeader, true);

                        return standingOrderDTOs;
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Narrows the beneficiary-account lookup to one trigger value.
        /// </summary>
        public List<StandingOrderDTO> FindStandingOrdersByBeneficiaryCustomerAccountId(Guid beneficiaryCustomerAccountId, int trigger, ServiceHeader serviceHeader, bool includeProductDescription = false)
        {
            if (beneficiaryCustomerAccountId != Guid.Empty)
            {
                using (var uow = _dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = StandingOrderSpecifications.StandingOrderWithBeneficiaryCustomerAccountIdAndTrigger(beneficiaryCustomerAccountId, trigger);
                    var standingOrders = _standingOrderRepository.AllMatching(spec, serviceHeader);
                    if (standingOrders != null && standingOrders.Any())
                    {
                        var standingOrderDTOs = standingOrders.ProjectedAsCollection<StandingOrderDTO>();
                        if (includeProductDescription)
                            _customerAccountAppService.FetchCustomerAccountsProductDescription(standingOrderDTOs, serviceHeader, true);

                        return standingOrderDTOs;
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Narrows the benefactor-account lookup to one trigger value.
        /// </summary>
        public List<StandingOrderDTO> FindStandingOrdersByBenefactorCustomerAccountId(Guid benefactorCustomerAccountId, int trigger, ServiceHeader serviceHeader, bool includeProductDescription = false)
        {
            if (benefactorCustomerAccountId != Guid.Empty)
            {
                using (var uow = _dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = StandingOrderSpecifications.StandingOrderWithBenefactorCustomerAccountIdAndTrigger(benefactorCustomerAccountId, trigger);
                    var standingOrders = _standingOrderRepository.AllMatching(spec, serviceHeader);
                    if (standingOrders != null && standingOrders.Any())
                    {
                        var standingOrderDTOs = standingOrders.ProjectedAsCollection<StandingOrderDTO>();
                        if (includeProductDescription)
                            _customerAccountAppService.FetchCustomerAccountsProductDescription(standingOrderDTOs, serviceHeader, true);

                        return standingOrderDTOs;
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Serves only DisregardStandingOrderHistory. It never enriches product descriptions and
        /// returns null, not an empty list, when the identifier is empty or nothing matches.
        /// </summary>
        private List<StandingOrderHistoryDTO> FindStandingOrderHistories(Guid transactionOriginIdentifier, ServiceHeader serviceHeader)
        {
            if (transactionOriginIdentifier != Guid.Empty)
            {
                using (var uow = _dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = StandingOrderHistorySpecifications.StandingOrderHistoryWithTransactionOriginIdentifier(transactionOriginIdentifier);
                    // Histories are selected by the transaction origin identifier, which can match
                    // several entries across different standing orders.
                    var standingOrderHistories = _standingOrderHistoryRepository.AllMatching(spec, serviceHeader);
                    if (standingOrderHistories != null && standingOrderHistories.Any())
                    {
                        return standingOrderHistories.ProjectedAsCollection<StandingOrderHistoryDTO>();
                    }
                }
            }
            return null;
        }

        #endregion

        #endregion
    }
}
