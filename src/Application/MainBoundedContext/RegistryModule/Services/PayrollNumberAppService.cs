/*
 * Reads and maintains customers' payroll numbers and the payroll number types they are filed
 * under, turning domain entities into DTOs for callers. Read methods open a read-only DbContext
 * scope; write methods open a writable scope, change entities through the repositories and commit
 * once with SaveChanges. UpdatePayrollNumbers either adds and removes a customer's numbers by
 * comparing current with incoming, or, when the customer has none, adds only numbers not already
 * on file. The default payroll number type is found by specification, cached per application
 * domain name, and made default through a private helper that saves in its own scope.
 * FetchPayrollNumberTypesProductDescription loads every loan, investment and savings product once
 * and copies each matching product's chart-of-account details onto the type DTOs in place.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.Seedwork;
using Domain.MainBoundedContext.AccountsModule.Aggregates.InvestmentProductAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.SavingsProductAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberTypeAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using ProductCode = Infrastructure.Crosscutting.Framework.Utils.ProductCode;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    /// <summary>
    /// Application service that keeps no per-call state. Every public method opens its own
    /// DbContext scope from the injected factory, so calls can be made in any order and each read
    /// or write is self-contained.
    /// </summary>
    public class PayrollNumberAppService : IPayrollNumberAppService
    {
        /// <summary>
        /// Creates the read-only and writable DbContext scopes that bound every query and
        /// SaveChanges in this class.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<PayrollNumber> _payrollNumberRepository;
        private readonly IRepository<PayrollNumberType> _payrollNumberTypeRepository;
        /// <summary>
        /// The three product repositories are used only by the private loaders that
        /// FetchPayrollNumberTypesProductDescription relies on.
        /// </summary>
        private readonly IRepository<SavingsProduct> _savingsProductRepository;
        private readonly IRepository<LoanProduct> _loanProductRepository;
        private readonly IRepository<InvestmentProduct> _investmentProductRepository;
        /// <summary>
        /// Holds the default payroll number type DTO under a key built from
        /// ServiceHeader.ApplicationDomainName, so each application domain gets its own entry.
        /// </summary>
        private readonly IAppCache _appCache;

        public PayrollNumberAppService(
                                        IDbContextScopeFactory dbContextScopeFactory,
                                        IRepository<PayrollNumber> payrollNumberRepository,
                                        IRepository<PayrollNumberType> payrollNumberTypeRepository,
                                        IRepository<SavingsProduct> savingsProductRepository,
                                        IRepository<LoanProduct> loanProductRepository,
                                        IRepository<InvestmentProduct> investmentProductRepository,
                                        IAppCache appCache
                                      )
        {
            // A null dependency throws ArgumentNullException naming that parameter, so a
            // misconfigured container fails when the service is built rather than later inside a
            // method that happens to touch the missing collaborator.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (payrollNumberRepository == null)
                throw new ArgumentNullException("payrollNumberRepository");
            if (payrollNumberTypeRepository == null)
                throw new ArgumentNullException("payrollNumberTypeRepository");
            if (savingsProductRepository == null)
                throw new ArgumentNullException("savingsProductRepository");
            if (loanProductRepository == null)
                throw new ArgumentNullException("loanProductRepository");
            if (investmentProductRepository == null)
                throw new ArgumentNullException("investmentProductRepository");
            if (appCache == null)
                throw new ArgumentNullException("appCache");

            _dbContextScopeFactory = dbContextScopeFactory;
            _payrollNumberRepository = payrollNumberRepository;
            _payrollNumberTypeRepository = payrollNumberTypeRepository;
            _savingsProductRepository = savingsProductRepository;
            _loanProductRepository = loanProductRepository;
            _investmentProductRepository = investmentProductRepository;
            _appCache = appCache;
        }

        #region IPayrollNumberAppService Members

        /// <summary>
        /// Returns the customer's payroll numbers as DTOs, or null when there are none rather than
        /// an empty list. UpdatePayrollNumbers relies on this null-or-empty result to pick its
        /// insert-only branch.
        /// </summary>
        public List<PayrollNumberDTO> FindPayrollNumbers(Guid customerId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberAgg.PayrollNumber> spec = PayrollNumberSpecifications.PayrollNumberWithCustomerId(customerId);

                List<Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberAgg.PayrollNumber> payrollNumberCollection = _payrollNumberRepository.AllMatching(spec, serviceHeader);

                // A null or empty repository result both collapse to a null return.
                if (payrollNumberCollection != null && payrollNumberCollection.Any())
                    return payrollNumberCollection.ProjectedAsCollection<Application.MainBoundedContext.DTO.RegistryModule.PayrollNumberDTO>();

                return null;
            }
        }

        /// <summary>
        /// A null, empty or whitespace reference returns null without opening a scope or querying.
        /// </summary>
        public List<PayrollNumberDTO> FindPayrollNumbers(string reference, ServiceHeader serviceHeader)
        {
            if (!String.IsNullOrWhiteSpace(reference))
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    ISpecification<Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberAgg.PayrollNumber> spec = PayrollNumberSpecifications.PayrollNumberWithReference(reference);

                    // This overload asks the repository for PayrollNumberDTO directly through the
                    // generic AllMatching, unlike the other lookups, which load entities and
                    // project them afterwards.
                    List<PayrollNumberDTO> payrollNumberCollection = _payrollNumberRepository.AllMatching<PayrollNumberDTO>(spec, serviceHeader);

                    if (payrollNumberCollection != null && payrollNumberCollection.Any())
                        return payrollNumberCollection.ProjectedAsCollection<PayrollNumberDTO>();

                    return null;
                }

            return null;
        }

        /// <summary>
        /// Looks up numbers by type and reference. The same specification is used by
        /// UpdatePayrollNumbers to decide whether a number already exists, so changing how it
        /// matches changes duplicate detection there too. A blank reference returns null without
        /// querying.
        /// </summary>
        public List<PayrollNumberDTO> FindPayrollNumbers(Guid? payrollNumberTypeId, string reference, ServiceHeader serviceHeader)
        {
            if (!String.IsNullOrWhiteSpace(reference))
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    ISpecification<Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberAgg.PayrollNumber> spec = PayrollNumberSpecifications.PayrollNumberWithNumberTypeAndReference(payrollNumberTypeId, reference);

                    List<Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberAgg.PayrollNumber> payrollNumberCollection = _payrollNumberRepository.AllMatching(spec, serviceHeader);

                    if (payrollNumberCollection != null && payrollNumberCollection.Any())
                        return payrollNumberCollection.ProjectedAsCollection<PayrollNumberDTO>();

                    return null;
                }

            return null;
        }

        /// <summary>
        /// Paged full-text search. The entity page is projected to DTOs and rewrapped with the
        /// repository's ItemsCount copied unchanged; a null page from the repository gives a null
        /// result.
        /// </summary>
        public PageCollectionInfo<PayrollNumberDTO> FindPayrollNumbers(string text, int payrollNumberFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberAgg.PayrollNumber> spec = PayrollNumberSpecifications.PayrollNumberFullText(text, payrollNumberFilter);

                // The list holding "SequentialId" and the true flag are passed straight through to
                // AllMatchingPaged; FindPayrollNumberTypes uses the same arguments.
                List<string> includes = new List<string> { "SequentialId" };

                PageCollectionInfo<Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberAgg.PayrollNumber> pageCollection = _payrollNumberRepository.AllMatchingPaged(spec, pageIndex, pageSize, includes, true, serviceHeader);

                if (pageCollection != null)
                {
                    List<PayrollNumberDTO> payrollNumberDTOCollection = pageCollection.PageCollection.ProjectedAsCollection<PayrollNumberDTO>();
                    int itemCount = pageCollection.ItemsCount;

                    // The variable name says customer, but it holds the payroll number page
                    // returned to the caller.
                    PageCollectionInfo<PayrollNumberDTO> customerDTOPageCollection = new PageCollectionInfo<PayrollNumberDTO>()
                    {
                        PageCollection = payrollNumberDTOCollection,
                        ItemsCount = itemCount
                    };

                    return customerDTOPageCollection;
                }

                return null;
            }
        }

        /// <summary>
        /// Creates a type from the DTO: builds a CustomerAccountType value object with linking
        /// status Raw, creates the entity through the factory, applies the lock flag, adds it and
        /// saves. The saved entity is projected back for the caller. A null DTO returns null and
        /// touches nothing. Default status is set only through UpdatePayrollNumberType.
        /// </summary>
        public PayrollNumberTypeDTO AddNewPayrollNumberType(PayrollNumberTypeDTO payrollNumberTypeDTO, ServiceHeader serviceHeader)
        {
            if (payrollNumberTypeDTO != null)
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    CustomerAccountType customerAccountType = new CustomerAccountType(payrollNumberTypeDTO.CustomerAccountTypeProductCode,
                                                                                      payrollNumberTypeDTO.CustomerAccountTypeTargetProductId,
                                                                                      payrollNumberTypeDTO.CustomerAccountTypeTargetProductCode,
                                                                                      CustomerAccountTypeLinkingStatus.Raw);

                    PayrollNumberType payrollNumberType = PayrollNumberTypeFactory.CreatePayrollNumberType(payrollNumberTypeDTO.Description,
                                                                                                           customerAccountType);

                    // Lock or UnLock is always called, so the new entity's lock state follows
                    // IsLocked explicitly whatever state the factory produced.
                    if (payrollNumberTypeDTO.IsLocked)
                        payrollNumberType.Lock();
                    else
                        payrollNumberType.UnLock();

                    _payrollNumberTypeRepository.Add(payrollNumberType, serviceHeader);

                    dbContextScope.SaveChanges(serviceHeader);

                    PayrollNumberTypeDTO payrollNumberTypeDTORsp = payrollNumberType.ProjectedAs<PayrollNumberTypeDTO>();

                    return payrollNumberTypeDTORsp;
                }

            return null;
        }

        /// <summary>
        /// Returns false without a database round trip when the DTO is null or its Id is
        /// Guid.Empty, and false when no type has that Id. Otherwise it returns true for any save
        /// that does not throw, including one that writes zero rows, because the check is &gt;= 0.
        /// </summary>
        public bool UpdatePayrollNumberType(PayrollNumberTypeDTO payrollNumberTypeDTO, ServiceHeader serviceHeader)
        {
            if (payrollNumberTypeDTO != null)
                if (payrollNumberTypeDTO.Id != Guid.Empty)
                    using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                    {
                        PayrollNumberType payrollNumberType = _payrollNumberTypeRepository.Get(payrollNumberTypeDTO.Id, serviceHeader);

                        if (payrollNumberType != null)
                        {
                            // The replacement values are built the same way as in
                            // AddNewPayrollNumberType, with linking status Raw, so an update
                            // resets the stored linking status to Raw as well.
                            CustomerAccountType customerAccountType = new CustomerAccountType(payrollNumberTypeDTO.CustomerAccountTypeProductCode,
                                                                                              payrollNumberTypeDTO.CustomerAccountTypeTargetProductId,
                                                                                              payrollNumberTypeDTO.CustomerAccountTypeTargetProductCode,
                                                                                              CustomerAccountTypeLinkingStatus.Raw);

                            // A temporary entity carries the new values; Merge is handed the
                            // loaded entity and this temporary one, so the loaded entity's Id is
                            // what the rest of the method works with.
                            PayrollNumberType tempPayrollNumberType = PayrollNumberTypeFactory.CreatePayrollNumberType(payrollNumberTypeDTO.Description,
                                                                                                                       customerAccountType);

                            if (payrollNumberTypeDTO.IsLocked)
                                tempPayrollNumberType.Lock();
                            else
                                tempPayrollNumberType.UnLock();

                            _payrollNumberTypeRepository.Merge(payrollNumberType, tempPayrollNumberType, serviceHeader);

                            // Runs only when the DTO asks for default and the stored type is not
                            // already default. SetPayrollNumberTypeAsDefault opens its own scope
                            // and saves on its own, and its boolean result is ignored here, so the
                            // default change and the merged fields are committed by separate
                            // SaveChanges calls.
                            if (payrollNumberTypeDTO.IsDefault && !payrollNumberType.IsDefault)
                                    SetPayrollNumberTypeAsDefault(payrollNumberType.Id, serviceHeader);

                            return dbContextScope.SaveChanges(serviceHeader) >= 0;
                        }

                        return false;
                    }

            return false;
        }

        /// <summary>
        /// Synchronises a customer's payroll numbers with the incoming list. The customerId
        /// parameter is used only to load the current set; new rows take CustomerId from each
        /// incoming DTO, so the incoming DTOs must carry the right customer. Every add and removal
        /// is committed by the single SaveChanges at the end.
        /// </summary>
        public bool UpdatePayrollNumbers(Guid customerId, List<PayrollNumberDTO> payrollNumberCollection, ServiceHeader serviceHeader)
        {
            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                List<PayrollNumberDTO> payrollNumberDTOCollection = FindPayrollNumbers(customerId, serviceHeader);

                // When the customer already has numbers, the lists are compared with
                // PayrollNumberDTOEqualityComparer. For example, current {A, B} and incoming {B,
                // C} give same {B}, added {C} and removed {A}. An item the comparer sees as
                // changed shows up in both added and removed, so it is replaced rather than
                // edited.
                if (payrollNumberDTOCollection != null && payrollNumberDTOCollection.Any())
                {
                    IEnumerable<PayrollNumberDTO> currentCollection = (payrollNumberDTOCollection ?? new List<PayrollNumberDTO>()).Select(c => c);
                    // A null incoming list is treated as empty here, so every current number lands
                    // in removed and is deleted.
                    IEnumerable<PayrollNumberDTO> incomingCollection = (payrollNumberCollection ?? new List<PayrollNumberDTO>()).Select(c => c);

                    // These LINQ sequences are deferred and are evaluated only while the foreach
                    // loops below enumerate them.
                    IEnumerable<PayrollNumberDTO> same = currentCollection.Intersect(incomingCollection, new PayrollNumberDTOEqualityComparer());
                    IEnumerable<PayrollNumberDTO> added = incomingCollection.Except(same, new PayrollNumberDTOEqualityComparer());
                    IEnumerable<PayrollNumberDTO> removed = currentCollection.Except(same, new PayrollNumberDTOEqualityComparer());

                    // Numbers in added are created without the type-and-reference existence check
                    // used in the else branch.
                    foreach (PayrollNumberDTO payrollNumberDTO in added)
                    {
                        PayrollNumber payrollNumber = PayrollNumberFactory.CreatePayrollNumber(payrollNumberDTO.CustomerId,
                                                                                               payrollNumberDTO.PayrollNumberTypeId,
                                                                                               payrollNumberDTO.BeneficiaryCustomerAccountId,
                                                                                               payrollNumberDTO.Reference,
                                                                                               payrollNumberDTO.Remarks);
                        _payrollNumberRepository.Add(payrollNumber, serviceHeader);
                    }

                    foreach (PayrollNumberDTO payrollNumberDTO in removed)
                    {
                        // Each removed DTO is reloaded by Id through the repository inside this
                        // writable scope before Remove is called, because the current DTOs were
                        // produced by FindPayrollNumbers rather than tracked here. An Id that no
                        // longer resolves is skipped silently.
                        PayrollNumber payrollNumber = _payrollNumberRepository.Get(payrollNumberDTO.Id, serviceHeader);

                        if (payrollNumber != null)
                            _payrollNumberRepository.Remove(payrollNumber, serviceHeader);
                    }
                }
                else
                {
                    // With no current numbers, the incoming list is enumerated directly with no
                    // null fallback, so it must be non-null on this path.
                    foreach (PayrollNumberDTO payrollNumberDTO in payrollNumberCollection)
                    {
                        ISpecification<Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberAgg.PayrollNumber> spec = PayrollNumberSpecifications.PayrollNumberWithNumberTypeAndReference(payrollNumberDTO.PayrollNumberTypeId, payrollNumberDTO.Reference);

                        // A number is added only if no stored number anywhere matches its type and
                        // reference, not just among this customer's numbers. Numbers added earlier
                        // in this loop are not yet saved.
                        if (_payrollNumberRepository.AllMatchingCount(spec, serviceHeader) == 0)
                        {
                            PayrollNumber payrollNumber = PayrollNumberFactory.CreatePayrollNumber(payrollNumberDTO.CustomerId,
                                                                                                   payrollNumberDTO.PayrollNumberTypeId,
                                                                                                   payrollNumberDTO.BeneficiaryCustomerAccountId,
                                                                                                   payrollNumberDTO.Reference,
                                                                                                   payrollNumberDTO.Remarks);
                            _payrollNumberRepository.Add(payrollNumber, serviceHeader);
                        }
                    }
                }

                // One commit for every add and removal made above. As elsewhere, any count of zero
                // or more rows returns true.
                return dbContextScope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Paged full-text search over types, built the same way as the payroll number search: the
        /// entity page is projected to DTOs, ItemsCount is copied unchanged, and a null page from
        /// the repository returns null.
        /// </summary>
        public PageCollectionInfo<PayrollNumberTypeDTO> FindPayrollNumberTypes(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<PayrollNumberType> spec = PayrollNumberTypeSpecifications.PayrollNumberTypeFullText(text);

                List<string> includes = new List<string> { "SequentialId" };

                PageCollectionInfo<PayrollNumberType> pageCollection = _payrollNumberTypeRepository.AllMatchingPaged(spec, pageIndex, pageSize, includes, true, serviceHeader);

                if (pageCollection != null)
                {
                    List<PayrollNumberTypeDTO> payrollNumberTypeDTOCollection = pageCollection.PageCollection.ProjectedAsCollection<PayrollNumberTypeDTO>();
                    int itemCount = pageCollection.ItemsCount;

                    PageCollectionInfo<PayrollNumberTypeDTO> customerDTOPageCollection = new PageCollectionInfo<PayrollNumberTypeDTO>()
                    {
                        PageCollection = payrollNumberTypeDTOCollection,
                        ItemsCount = itemCount
                    };

                    return customerDTOPageCollection;
                }

                return null;
            }
        }

        public PayrollNumberTypeDTO FindPayrollNumberType(Guid payrollNumberTypeId, ServiceHeader serviceHeader)
        {
            // An empty Guid returns null without opening a scope.
            if (payrollNumberTypeId != Guid.Empty)
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    PayrollNumberType payrollNumberType = _payrollNumberTypeRepository.Get(payrollNumberTypeId, serviceHeader);

                    if (payrollNumberType != null)
                        return payrollNumberType.ProjectedAs<PayrollNumberTypeDTO>();

                    return null;
                }

            return null;
        }

        /// <summary>
        /// Returns a DTO only when exactly one type matches the default specification. Zero matches
        /// or several, for example two types both flagged default, give null, so callers cannot
        /// tell "none" from "ambiguous". The count check guarantees SingleOrDefault sees one
        /// element and cannot throw.
        /// </summary>
        public PayrollNumberTypeDTO FindDefaultPayrollNumberType(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<PayrollNumberType> spec = PayrollNumberTypeSpecifications.DefaultPayrollNumberType();

                List<PayrollNumberType> payrollNumberTypeCollection = _payrollNumberTypeRepository.AllMatching(spec, serviceHeader);

                if (payrollNumberTypeCollection != null && payrollNumberTypeCollection.Any() && payrollNumberTypeCollection.Count() == 1)
                {
                    PayrollNumberType payrollNumberType = payrollNumberTypeCollection.SingleOrDefault();

                    if (payrollNumberType != null)
                        return payrollNumberType.ProjectedAs<PayrollNumberTypeDTO>();

                    return null;
                }

                return null;
            }
        }

        public PayrollNumberTypeDTO FindCachedDefaultPayrollNumberType(ServiceHeader serviceHeader)
        {
            // For an ApplicationDomainName of Alpha the key is Alpha_DefaultPayrollNumberType, so
            // each application domain caches its own default.
            string cacheKey = String.Format("{0}_DefaultPayrollNumberType", serviceHeader.ApplicationDomainName);
            // FindDefaultPayrollNumberType runs only when the key is absent from the cache.
            // Entries then live by the cache's own expiry policy; SetPayrollNumberTypeAsDefault
            // and UpdatePayrollNumberType do not touch this cache entry.
            PayrollNumberTypeDTO payrollNumberTypeDTO = _appCache.GetOrAdd<PayrollNumberTypeDTO>(cacheKey, () => FindDefaultPayrollNumberType(serviceHeader));

            return payrollNumberTypeDTO;
        }

        /// <summary>
        /// Fills product-derived fields on the given DTOs in place and returns nothing. A null or
        /// empty list does nothing and skips the three product queries. Otherwise all loan,
        /// investment and savings products are loaded once each, whichever product codes the types
        /// actually use.
        /// </summary>
        public void FetchPayrollNumberTypesProductDescription(List<PayrollNumberTypeDTO> payrollNumberTypes, ServiceHeader serviceHeader)
        {
            if (payrollNumberTypes != null && payrollNumberTypes.Any())
            {
                // The private loaders return null when nothing is found; replacing that with an
                // empty list lets the lookups below run without null checks and simply find no
                // match.
                List<LoanProductDTO> loanProducts = FindLoanProducts(serviceHeader) ?? new List<LoanProductDTO>();

                List<InvestmentProductDTO> investmentProducts = FindInvestmentProducts(serviceHeader) ?? new List<InvestmentProductDTO>();

                List<SavingsProductDTO> savingsProducts = FindSavingsProducts(serviceHeader) ?? new List<SavingsProductDTO>();

                payrollNumberTypes.ForEach(item =>
                                           {
                                               // Null entries are skipped. The integer product code
                                               // is cast to ProductCode, and a value with no case
                                               // here leaves the item untouched.
                                               if (item != null)
                                                   switch ((ProductCode)item.CustomerAccountTypeProductCode)
                                                   {
                                                       case ProductCode.Deposit:
                                                           {
                                                               // SingleOrDefault throws InvalidOperationException
                                                               // if more than one savings product has the target
                                                               // Id; with no match, the item's fields stay as they
                                                               // were.
                                                               SavingsProductDTO savingsProduct = savingsProducts.SingleOrDefault(x => x.Id == item.CustomerAccountTypeTargetProductId);

                                                               if (savingsProduct != null)
                                                               {
                                                                   item.CustomerAccountTypeTargetProductChartOfAccountId = savingsProduct.ChartOfAccountId;
                                                                   item.CustomerAccountTypeTargetProductChartOfAccountCode = savingsProduct.ChartOfAccountAccountCode;
                                                                   item.CustomerAccountTypeTargetProductChartOfAccountName = savingsProduct.ChartOfAccountAccountName;
                                                                   // Trim is called on Description directly, so a
                                                                   // product with a null description throws here; the
                                                                   // same holds in the loan and investment branches.
                                                                   item.CustomerAccountTypeTargetProductDescription = savingsProduct.Description.Trim();
                                                                   // Only the savings branch copies the target
                                                                   // product's default flag.
                                                                   item.CustomerAccountTypeTargetProductIsDefault = savingsProduct.IsDefault;
                                                               }
                                                           }
                                                           break;
                                                       case ProductCode.Loan:
                                                           {
                                                               // Loans are matched the same way as savings, by Id
                                                               // with SingleOrDefault.
                                                               LoanProductDTO loanProduct = loanProducts.SingleOrDefault(x => x.Id == item.CustomerAccountTypeTargetProductId);

                                                               if (loanProduct != null)
                                                               {
                                                                   item.CustomerAccountTypeTargetProductChartOfAccountId = loanProduct.ChartOfAccountId;
                                                                   item.CustomerAccountTypeTargetProductChartOfAccountCode = loanProduct.ChartOfAccountAccountCode;
                                                                   item.CustomerAccountTypeTargetProductChartOfAccountName = loanProduct.ChartOfAccountAccountName;
                                                                   // Loans additionally supply the interest receivable
                                                                   // chart of account and the loan registration
                                                                   // section, which the other product kinds do not.
                                                                   item.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId = loanProduct.InterestReceivableChartOfAccountId;
                                                                   item.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountCode = loanProduct.InterestReceivableChartOfAccountAccountCode;
                                                                   item.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountName = loanProduct.InterestReceivableChartOfAccountAccountName;
                                                                   item.CustomerAccountTypeTargetProductDescription = loanProduct.Description.Trim();
                                                                   item.CustomerAccountTypeTargetProductLoanProductSection = loanProduct.LoanRegistrationLoanProductSection;
                                                               }
                                                           }
                                                           break;
                                                       case ProductCode.Investment:
                                                           {
                                                               InvestmentProductDTO investmentProduct = investmentProducts.SingleOrDefault(x => x.Id == item.CustomerAccountTypeTargetProductId);

                                                               if (investmentProduct != null)
                                                               {
                                                                   item.CustomerAccountTypeTargetProductChartOfAccountId = investmentProduct.ChartOfAccountId;
                                                                   item.CustomerAccountTypeTargetProductChartOfAccountCode = investmentProduct.ChartOfAccountAccountCode;
                                                                   item.CustomerAccountTypeTargetProductChartOfAccountName = investmentProduct.ChartOfAccountAccountName;
                                                                   item.CustomerAccountTypeTargetProductDescription = investmentProduct.Description.Trim();
                                                                   // Only investment products supply the refundable
                                                                   // flag.
                                                                   item.CustomerAccountTypeTargetProductIsRefundable = investmentProduct.IsRefundable;
                                                               }
                                                           }
                                                           break;
                                                       default:
                                                           // Inside the ForEach lambda, return ends only the
                                                           // current item, and ForEach moves on to the next
                                                           // DTO.
                                                           return;
                                                   }
                                           });
            }
        }

        #endregion

        #region Private member
        /// <summary>
        /// Makes one type the default in its own writable scope. It calls SetAsDefault on the
        /// target and ResetAsDefault on every other type, which keeps
        /// FindDefaultPayrollNumberType's exactly-one rule satisfiable. An empty Id or an unknown
        /// type returns false and saves nothing. Otherwise the result is true for any non-throwing
        /// save.
        /// </summary>
        private bool SetPayrollNumberTypeAsDefault(Guid payrollNumberTypeId, ServiceHeader serviceHeader)
        {
            if (payrollNumberTypeId != Guid.Empty)
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    PayrollNumberType payrollNumberType = _payrollNumberTypeRepository.Get(payrollNumberTypeId, serviceHeader);

                    if (payrollNumberType != null)
                    {
                        payrollNumberType.SetAsDefault();

                        // GetAll loads every type, so the cost of a default change grows with the
                        // number of types.
                        foreach (PayrollNumberType item in _payrollNumberTypeRepository.GetAll(serviceHeader))
                            if (item.Id != payrollNumberType.Id)
                            {
                                // Each other type is fetched again by Id and reset through that
                                // instance.
                                PayrollNumberType tempItem = _payrollNumberTypeRepository.Get(item.Id, serviceHeader);

                                tempItem.ResetAsDefault();
                            }

                        return dbContextScope.SaveChanges(serviceHeader) >= 0;
                    }

                    return false;
                }

            return false;
        }

        /// <summary>
        /// Loads loan products matching LoanProductSpecifications.DefaultSpec and projects them to
        /// DTOs. It returns null rather than an empty list when nothing matches, and its only
        /// caller substitutes an empty list.
        /// </summary>
        private List<LoanProductDTO> FindLoanProducts(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<LoanProduct> spec = LoanProductSpecifications.DefaultSpec();

                List<LoanProduct> loanProductCollection = _loanProductRepository.AllMatching(spec, serviceHeader);

                if (loanProductCollection != null && loanProductCollection.Any())
                    return loanProductCollection.ProjectedAsCollection<LoanProductDTO>();

                return null;
            }
        }

        /// <summary>
        /// Investment counterpart of FindLoanProducts, with the same null-on-empty result and the
        /// same substitution by the caller.
        /// </summary>
        private List<InvestmentProductDTO> FindInvestmentProducts(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<InvestmentProduct> spec = InvestmentProductSpecifications.DefaultSpec();

                List<InvestmentProduct> investmentProductCollection = _investmentProductRepository.AllMatching(spec, serviceHeader);

                if (investmentProductCollection != null && investmentProductCollection.Any())
                    return investmentProductCollection.ProjectedAsCollection<InvestmentProductDTO>();

                return null;
            }
        }

        /// <summary>
        /// Savings counterpart of FindLoanProducts. Its DTOs supply the default flag copied in the
        /// Deposit case.
        /// </summary>
        private List<SavingsProductDTO> FindSavingsProducts(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<SavingsProduct> spec = SavingsProductSpecifications.DefaultSpec();

                List<SavingsProduct> savingsProductCollection = _savingsProductRepository.AllMatching(spec, serviceHeader);

                if (savingsProductCollection != null && savingsProductCollection.Any())
                    return savingsProductCollection.ProjectedAsCollection<SavingsProductDTO>();

                return null;
            }
        }

        #endregion
    }
}
