/*
 * Manages membership classes and the three sets of records linked to each class: debit types,
 * obligatory investment and savings products, and alternate channel settings. Writes open a unit
 * of work from the scope factory, change entities through repositories and report success from
 * SaveChanges. Reads open read-only scopes and project entities into DTOs. The composite add and
 * update methods save the class first, then replace each supplied linked set by calling the
 * matching Update method with the class id. Debit types and attached products can also be read
 * through an application cache keyed by the caller's domain name and the class id, and updating a
 * class evicts both entries.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.Seedwork;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassAlternateChannelAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassDebitTypeAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassObligatoryProductAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;

#endregion

namespace Application.MainBoundedContext.RegistryModule.Services
{
    /// <summary>
    /// Application service over the membership class aggregate and its link tables, delegating
    /// product lookups to the investment and savings product services.
    /// </summary>
    public class MembershipClassAppService : IMembershipClassAppService
    {
        #region Fields

        /// <summary>
        /// Supplies the writable scopes used by add, update and replace methods and the read-only
        /// scopes used by finders.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<MembershipClass> _membershipClassRepository;
        /// <summary>
        /// Holds the obligatory-product links, one row per class and target product, tagged with a
        /// ProductCode that says whether the target is an investment or a savings product.
        /// </summary>
        private readonly IRepository<MembershipClassObligatoryProduct> _membershipClassProductProductRepository;
        private readonly IRepository<MembershipClassDebitType> _membershipClassDebitTypeRepository;
        /// <summary>
        /// Holds per-class alternate channel settings such as channel type, validity period, daily
        /// limit and the AutoLock, RequireActivation and EffectCharges flags.
        /// </summary>
        private readonly IRepository<MembershipClassAlternateChannel> _membershipClassAlternateChannelRepository;
        /// <summary>
        /// Stored by the constructor but not read by any method in this class.
        /// </summary>
        private readonly IRepository<Customer> _customerRepository;
        private readonly IInvestmentProductAppService _investmentProductAppService;
        private readonly ISavingsProductAppService _savingsProductAppService;
        /// <summary>
        /// Shared by FindCachedDebitTypes and FindCachedObligatoryProducts, which fill entries, and
        /// by UpdateMembershipClass, which evicts the same keys.
        /// </summary>
        private readonly IAppCache _appCache;

        #endregion

        /// <summary>
        /// Every dependency is required, and a null argument throws ArgumentNullException naming
        /// that parameter before any field is assigned.
        /// </summary>
        public MembershipClassAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<MembershipClass> membershipClassRepository, IRepository<MembershipClassObligatoryProduct> membershipClassProductProductRepository, IRepository<MembershipClassDebitType> membershipClassDebitTypeRepository, IRepository<MembershipClassAlternateChannel> membershipClassAlternateChannelRepository, IRepository<Customer> customerRepository, IInvestmentProductAppService investmentProductAppService, ISavingsProductAppService savingsProductAppService, IAppCache appCache)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (membershipClassRepository == null)
                throw new ArgumentNullException("membershipClassRepository");
            if (membershipClassProductProductRepository == null)
                throw new ArgumentNullException("membershipClassProductProductRepository");
            if (membershipClassDebitTypeRepository == null)
                throw new ArgumentNullException("membershipClassDebitTypeRepository");
            if (membershipClassAlternateChannelRepository == null)
                throw new ArgumentNullException("membershipClassAlternateChannelRepository");
            if (customerRepository == null)
                throw new ArgumentNullException("customerRepository");
            if (investmentProductAppService == null)
                throw new ArgumentNullException("investmentProductAppService");
            if (savingsProductAppService == null)
                throw new ArgumentNullException("savingsProductAppService");
            if (appCache == null)
                throw new ArgumentNullException("appCache");

            _dbContextScopeFactory = dbContextScopeFactory;
            _membershipClassRepository = membershipClassRepository;
            _membershipClassProductProductRepository = membershipClassProductProductRepository;
            _membershipClassDebitTypeRepository = membershipClassDebitTypeRepository;
            _membershipClassAlternateChannelRepository = membershipClassAlternateChannelRepository;
            _customerRepository = customerRepository;
            _investmentProductAppService = investmentProductAppService;
            _savingsProductAppService = savingsProductAppService;
            _appCache = appCache;
        }

        #region IMembershipClassAppService Members

        /// <summary>
        /// Returns null without touching the database when the DTO is null. Otherwise it returns
        /// the saved class projected back to a DTO, which carries the new Id and Code needed by
        /// callers such as the composite overload.
        /// </summary>
        public MembershipClassDTO AddNewMembershipClass(MembershipClassDTO membershipClassDTO, ServiceHeader serviceHeader)
        {
            if (membershipClassDTO != null)
                using (var scope = _dbContextScopeFactory.Create())
                {
                    // The factory takes only the core settings. Every flag after it has to be
                    // copied by hand, and a flag left out here would silently keep the entity's
                    // default.
                    var membershipClass = MembershipClassFactory.CreateMembershipClass(membershipClassDTO.NumberingSeriesId, membershipClassDTO.PrincipalInvestmentProductId, membershipClassDTO.PrincipalSavingsProductId, membershipClassDTO.Description, membershipClassDTO.KYCScoreThreshold, (int)membershipClassDTO.CustomerType, membershipClassDTO.MembershipTerminationNoticePeriod, membershipClassDTO.InitialStatementDate, membershipClassDTO.Prefix, membershipClassDTO.Suffix);
                    // The next Code is one more than the largest stored code. The table name is
                    // built from the configured prefix plus the pluralized entity name. If the
                    // highest code is 7 the new class gets 8, and an empty table yields
                    // ISNULL(NULL,0)+1 = 1. The int result is narrowed to short.
                    membershipClass.Code = (short)(_membershipClassRepository.DatabaseSqlQuery<int>(string.Format("SELECT ISNULL(MAX(Code),0) + 1 AS Expr1 FROM {0}{1}", DefaultSettings.Instance.TablePrefix, _membershipClassRepository.Pluralize()), serviceHeader).FirstOrDefault());

                    membershipClass.EnforceRetirementAge = membershipClassDTO.EnforceRetirementAge;
                    membershipClass.BypassIprsKYCValidation = membershipClassDTO.BypassIprsKYCValidation;
                    membershipClass.BypassMpesaKYCValidation = membershipClassDTO.BypassMpesaKYCValidation;
                    membershipClass.TallyStatementEntries = membershipClassDTO.TallyStatementEntries;
                    membershipClass.FetchStatementJournalEntries = membershipClassDTO.FetchStatementJournalEntries;
                    membershipClass.ExcludeClearedLoansFromAccountsListing =
                        membershipClassDTO.ExcludeClearedLoansFromAccountsListing;
                    membershipClass.ChargeForPrinting = membershipClassDTO.ChargeForPrinting;
                    membershipClass.EvaluateMembershipStatusForInterestCapitalization =
                        membershipClassDTO.EvaluateMembershipStatusForInterestCapitalization;
                    membershipClass.CloseSavingsAccountsOnMembershipTerminationNotification =
                        membershipClassDTO.CloseSavingsAccountsOnMembershipTerminationNotification;
                    membershipClass.EnableMembershipTextAlerts =
                        membershipClassDTO.EnableMembershipTextAlerts;
                    membershipClass.RequireProductSelection =
                        membershipClassDTO.RequireProductSelection;
                    membershipClass.ValidateBiometricSpecimen =
                        membershipClassDTO.ValidateBiometricSpecimen;
                    membershipClass.EnableLegacyReferenceFields =
                        membershipClassDTO.EnableLegacyReferenceFields;
                    membershipClass.OverrideMemberNumberFormatting =
                        membershipClassDTO.OverrideMemberNumberFormatting;
                    membershipClass.RecoverTextAlertTariffsFromPrincipalSavingsProduct =
                        membershipClassDTO.RecoverTextAlertTariffsFromPrincipalSavingsProduct;
                    membershipClass.EnforceInvestmentProductExemptions =
                        membershipClassDTO.EnforceInvestmentProductExemptions;

                    // Lock state is set explicitly either way, so the new entity never depends on
                    // the factory's default lock state.
                    if (membershipClassDTO.IsLocked)
                        membershipClass.Lock();
                    else
                        membershipClass.UnLock();

                    _membershipClassRepository.Add(membershipClass, serviceHeader);
                    // The DTO is projected only after SaveChanges, so any values assigned during
                    // the save are included. A negative save result yields null.
                    return scope.SaveChanges(serviceHeader) >= 0 ? membershipClass.ProjectedAs<MembershipClassDTO>() : null;
                }

            return null;
        }

        /// <summary>
        /// The linked sets are written only after the class itself has been saved and projected,
        /// because each Update method reloads the class by id and does nothing if it is missing.
        /// Each set is written in its own scope, in the order debit types, obligatory products,
        /// alternate channels. Their results are ignored, so a later step failing does not undo the
        /// class or earlier sets. A null list or product collection leaves that set untouched.
        /// </summary>
        public MembershipClassDTO AddNewMembershipClass(MembershipClassDTO membershipClassDTO, ProductCollectionInfo productCollectionInfo, List<DebitTypeDTO> debitTypeDTOs, List<MembershipClassAlternateChannelDTO> membershipClassAlternateChannelDTOs, ServiceHeader serviceHeader)
        {
            membershipClassDTO = AddNewMembershipClass(membershipClassDTO, serviceHeader);
            if (membershipClassDTO != null && debitTypeDTOs != null)
                UpdateDebitTypes(membershipClassDTO.Id, debitTypeDTOs, serviceHeader);
            if (membershipClassDTO != null && productCollectionInfo != null)
                UpdateObligatoryProducts(membershipClassDTO.Id, productCollectionInfo, serviceHeader);
            if (membershipClassDTO != null && membershipClassAlternateChannelDTOs != null)
                UpdateMembershipClassAlternateChannels(membershipClassDTO.Id, membershipClassAlternateChannelDTOs, serviceHeader);

            return membershipClassDTO;
        }

        /// <summary>
        /// Returns false for a null DTO. For an unknown Id nothing is merged, but SaveChanges still
        /// runs and its result is returned.
        /// </summary>
        public bool UpdateMembershipClass(MembershipClassDTO membershipClassDTO, ServiceHeader serviceHeader)
        {
            var transactionIsSuccessful = false;

            if (membershipClassDTO != null)
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var membershipClass = _membershipClassRepository.Get(membershipClassDTO.Id, serviceHeader);

                    if (membershipClass != null)
                    {
                        // A detached entity is built from the DTO with the same factory and flag
                        // copies as AddNewMembershipClass. The repository's Merge then copies its
                        // values onto the tracked entity, so both methods must be kept in step
                        // when a setting is added.
                        var tempMembershipClass = MembershipClassFactory.CreateMembershipClass(membershipClassDTO.NumberingSeriesId, membershipClassDTO.PrincipalInvestmentProductId, membershipClassDTO.PrincipalSavingsProductId, membershipClassDTO.Description, membershipClassDTO.KYCScoreThreshold, (int)membershipClassDTO.CustomerType, membershipClassDTO.MembershipTerminationNoticePeriod, membershipClassDTO.InitialStatementDate, membershipClassDTO.Prefix, membershipClassDTO.Suffix);
                        // Code is taken from the stored class rather than the DTO, so an update
                        // never renumbers a class.
                        tempMembershipClass.Code = membershipClass.Code;

                        tempMembershipClass.EnforceRetirementAge = membershipClassDTO.EnforceRetirementAge;
                        tempMembershipClass.BypassIprsKYCValidation = membershipClassDTO.BypassIprsKYCValidation;
                        tempMembershipClass.BypassMpesaKYCValidation = membershipClassDTO.BypassMpesaKYCValidation;
                        tempMembershipClass.TallyStatementEntries = membershipClassDTO.TallyStatementEntries;
                        tempMembershipClass.FetchStatementJournalEntries =
                            membershipClassDTO.FetchStatementJournalEntries;
                        tempMembershipClass.ExcludeClearedLoansFromAccountsListing =
                            membershipClassDTO.ExcludeClearedLoansFromAccountsListing;
                        tempMembershipClass.ChargeForPrinting = membershipClassDTO.ChargeForPrinting;
                        tempMembershipClass.EvaluateMembershipStatusForInterestCapitalization =
                            membershipClassDTO.EvaluateMembershipStatusForInterestCapitalization;
                        tempMembershipClass.CloseSavingsAccountsOnMembershipTerminationNotification =
                            membershipClassDTO.CloseSavingsAccountsOnMembershipTerminationNotification;
                        tempMembershipClass.EnableMembershipTextAlerts =
                            membershipClassDTO.EnableMembershipTextAlerts;
                        tempMembershipClass.RequireProductSelection =
                            membershipClassDTO.RequireProductSelection;
                        tempMembershipClass.ValidateBiometricSpecimen =
                            membershipClassDTO.ValidateBiometricSpecimen;
                        tempMembershipClass.EnableLegacyReferenceFields =
                            membershipClassDTO.EnableLegacyReferenceFields;
                        tempMembershipClass.OverrideMemberNumberFormatting =
                            membershipClassDTO.OverrideMemberNumberFormatting;
                        tempMembershipClass.RecoverTextAlertTariffsFromPrincipalSavingsProduct =
                            membershipClassDTO.RecoverTextAlertTariffsFromPrincipalSavingsProduct;
                        tempMembershipClass.EnforceInvestmentProductExemptions =
                            membershipClassDTO.EnforceInvestmentProductExemptions;

                        if (membershipClassDTO.IsLocked)
                            tempMembershipClass.Lock();
                        else
                            tempMembershipClass.UnLock();

                        _membershipClassRepository.Merge(membershipClass, tempMembershipClass, serviceHeader);
                    }

                    transactionIsSuccessful = scope.SaveChanges(serviceHeader) >= 0;
                    // Evicts the cached debit types and attached products for this class, using
                    // the same key format as FindCachedDebitTypes and
                    // FindCachedObligatoryProducts. The next cached read then reloads from the
                    // database. Eviction happens after the save and regardless of whether the
                    // class was found.
                    _appCache.Remove(string.Format("{0}_DebitTypesByMembershipClass_{1}", serviceHeader.ApplicationDomainName, membershipClassDTO.Id.ToString("D")));
                    _appCache.Remove(string.Format("{0}_AttachedProductsByMembershipClass_{1}", serviceHeader.ApplicationDomainName, membershipClassDTO.Id.ToString("D")));
                }

            return transactionIsSuccessful;
        }

        /// <summary>
        /// The linked sets are replaced only when the class update reports success, which also
        /// guards the membershipClassDTO.Id reads against a null DTO. The child updates' own
        /// results do not affect the returned value.
        /// </summary>
        public bool UpdateMembershipClass(MembershipClassDTO membershipClassDTO, ProductCollectionInfo productCollectionInfo, List<DebitTypeDTO> debitTypeDTOs, List<MembershipClassAlternateChannelDTO> membershipClassAlternateChannelDTOs, ServiceHeader serviceHeader)
        {
            var transactionIsSuccessful = UpdateMembershipClass(membershipClassDTO, serviceHeader);
            if (transactionIsSuccessful && debitTypeDTOs != null)
                UpdateDebitTypes(membershipClassDTO.Id, debitTypeDTOs, serviceHeader);
            if (transactionIsSuccessful && productCollectionInfo != null)
                UpdateObligatoryProducts(membershipClassDTO.Id, productCollectionInfo, serviceHeader);
            if (transactionIsSuccessful && membershipClassAlternateChannelDTOs != null)
                UpdateMembershipClassAlternateChannels(membershipClassDTO.Id, membershipClassAlternateChannelDTOs, serviceHeader);

            return transactionIsSuccessful;
        }

        public List<MembershipClassDTO> FindMembershipClasses(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _membershipClassRepository.GetAll<MembershipClassDTO>(serviceHeader);
            }
        }

        /// <summary>
        /// Pages over all classes matched by the default specification, ordered by SequentialId.
        /// The specification and ordering are fixed here; only the page index and size come from
        /// the caller.
        /// </summary>
        public PageCollectionInfo<MembershipClassDTO> FindMembershipClasses(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MembershipClassSpecifications.DefaultSpec();
                var orderBy = new List<string> { "SequentialId" };

                return _membershipClassRepository.AllMatchingPaged<MembershipClassDTO>(specification, pageIndex, pageSize, orderBy,
                    true, serviceHeader);
            }
        }

        /// <summary>
        /// Same paging and ordering as the unfiltered overload, but the set is narrowed by the
        /// full-text specification built from the given text.
        /// </summary>
        public PageCollectionInfo<MembershipClassDTO> FindMembershipClasses(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MembershipClassSpecifications.MembershipClassFullText(text);
                var orderBy = new List<string>() { "SequentialId" };

                return _membershipClassRepository.AllMatchingPaged<MembershipClassDTO>(specification, pageIndex, pageSize, orderBy,
                    true, serviceHeader);
            }
        }

        public MembershipClassDTO FindMembershipClass(Guid membershipClassId, ServiceHeader serviceHeader)
        {
            // An empty id short-circuits to null before any scope is opened, so a lookup for
            // Guid.Empty never reaches the database.
            if (membershipClassId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var membershipClassDTO = _membershipClassRepository.Get<MembershipClassDTO>(membershipClassId, serviceHeader);
                return membershipClassDTO;
            }
        }

        /// <summary>
        /// Returns null both for an empty id and when the class has no debit-type links, never an
        /// empty list, so callers must null-check. Each link is projected to a
        /// MembershipClassDebitTypeDTO and only its DebitType is kept.
        /// </summary>
        public List<DebitTypeDTO> FindDebitTypes(Guid membershipClassId, ServiceHeader serviceHeader)
        {
            if (membershipClassId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MembershipClassDebitTypeSpecifications.MembershipClassDebitTypeWithMembershipClassId(membershipClassId);
                var membershipClassDebitTypes = _membershipClassDebitTypeRepository.AllMatching(specification, serviceHeader);

                return membershipClassDebitTypes != null && membershipClassDebitTypes.Any() ? membershipClassDebitTypes.ProjectedAsCollection<MembershipClassDebitTypeDTO>().Select(p => p.DebitType).ToList() : null;
            }
        }

        /// <summary>
        /// Reads through the application cache under "{domain}_DebitTypesByMembershipClass_{id}",
        /// with the id in hyphenated "D" format. On a miss the factory runs FindDebitTypes with the
        /// same arguments. UpdateMembershipClass evicts this key.
        /// </summary>
        public List<DebitTypeDTO> FindCachedDebitTypes(Guid membershipClassId, ServiceHeader serviceHeader)
        {
            var cachedDebitTypeDTOs =
                _appCache.GetOrAdd(
                    string.Format("{0}_DebitTypesByMembershipClass_{1}", serviceHeader.ApplicationDomainName, membershipClassId.ToString("D")),
                    () => FindDebitTypes(membershipClassId, serviceHeader));

            return cachedDebitTypeDTOs;
        }

        /// <summary>
        /// Replaces the whole set rather than diffing it. Every existing link for the class is
        /// removed, then one link is added per supplied debit type. An empty or null list therefore
        /// clears all links, and a debit type listed twice gets two links. When the class does not
        /// exist nothing changes, but SaveChanges still runs and its result is returned.
        /// </summary>
        public bool UpdateDebitTypes(Guid membershipClassId, List<DebitTypeDTO> debitTypeDTOs, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                var membershipClass = _membershipClassRepository.Get(membershipClassId, serviceHeader);
                if (membershipClass != null)
                {
                    var specification = MembershipClassDebitTypeSpecifications.MembershipClassDebitTypeWithMembershipClassId(membershipClassId);

                    var existingItems = _membershipClassDebitTypeRepository.AllMatching(specification, serviceHeader);
                    // Removal is queued before the additions so that both happen in the single
                    // SaveChanges below.
                    existingItems?.ForEach(x => _membershipClassDebitTypeRepository.Remove(x, serviceHeader));

                    if (debitTypeDTOs != null && debitTypeDTOs.Any())
                        foreach (var debitTypeDTO in debitTypeDTOs)
                        {
                            var item = MembershipClassDebitTypeFactory.CreateMembershipClassDebitType(membershipClass.Id, debitTypeDTO.Id);
                            _membershipClassDebitTypeRepository.Add(item, serviceHeader);
                        }
                }

                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Returns null for an empty id or when no links exist. Otherwise each link is resolved by
        /// its ProductCode to a savings or investment product DTO. useCache picks the cached or
        /// uncached lookup on the product services. A link whose product is not found, or whose
        /// code is neither value, is skipped, so the result can hold two empty lists.
        /// </summary>
        public ProductCollectionInfo FindAttachedProducts(Guid membershipClassId, ServiceHeader serviceHeader,
            bool useCache)
        {
            if (membershipClassId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MembershipClassObligatoryProductSpecifications.MembershipClassObligatoryProductWithMembershipClassId(membershipClassId);

                var membershipClassProducts = _membershipClassProductProductRepository.AllMatching(specification, serviceHeader);

                if (membershipClassProducts != null && membershipClassProducts.Any())
                {
                    var projectedMembershipClassProducts = membershipClassProducts.ProjectedAsCollection<MembershipClassProductDTO>();
                    var investmentProducts = new List<InvestmentProductDTO>();
                    var savingsProducts = new List<SavingsProductDTO>();

                    foreach (var item in projectedMembershipClassProducts)
                    {
                        switch ((ProductCode)item.ProductCode)
                        {
                            case ProductCode.SavingsProduct:
                                // Guid.Empty is passed as the second argument to both savings
                                // product lookups.
                                var savingsProductDTO = useCache
                                    ? _savingsProductAppService.FindCachedSavingsProduct(item.TargetProductId,
                                        Guid.Empty, serviceHeader)
                                    : _savingsProductAppService.FindSavingsProduct(item.TargetProductId, Guid.Empty,
                                        serviceHeader);
                                if (savingsProductDTO != null)
                                    savingsProducts.Add(savingsProductDTO);
                                break;
                            case ProductCode.InvestmentProduct:
                                var investmentProductDTO = useCache
                                    ? _investmentProductAppService.FindCachedInvestmentProduct(item.TargetProductId,
                                        serviceHeader)
                                    : _investmentProductAppService.FindInvestmentProduct(item.TargetProductId,
                                        serviceHeader);
                                if (investmentProductDTO != null)
                                    investmentProducts.Add(investmentProductDTO);
                                break;
                        }
                    }

                    // Products are grouped by kind, each list in the order the links were
                    // returned, not interleaved as stored.
                    return new ProductCollectionInfo()
                    {
                        InvestmentProductCollection = investmentProducts,
                        SavingsProductCollection = savingsProducts
                    };
                }
                return null;
            }

        }

        /// <summary>
        /// Caches the whole resolved collection under
        /// "{domain}_AttachedProductsByMembershipClass_{id}". useCache is false so that, on a miss,
        /// each product is loaded fresh rather than from the product services' own cache entries.
        /// UpdateMembershipClass evicts this key.
        /// </summary>
        public ProductCollectionInfo FindCachedObligatoryProducts(Guid membershipClassId, ServiceHeader serviceHeader)
        {
            var cachedProductCollectionInfo = _appCache.GetOrAdd(
                string.Format("{0}_AttachedProductsByMembershipClass_{1}", serviceHeader.ApplicationDomainName, membershipClassId.ToString("D")),
                () => FindAttachedProducts(membershipClassId, serviceHeader, false));
            return cachedProductCollectionInfo;
        }

        /// <summary>
        /// Unlike UpdateDebitTypes, an empty class id returns false before any scope is opened.
        /// </summary>
        public bool UpdateObligatoryProducts(Guid membershipClassId,
            ProductCollectionInfo obligatoryProductsTuple, ServiceHeader serviceHeader)
        {
            if (membershipClassId == Guid.Empty)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var membershipClass = _membershipClassRepository.Get(membershipClassId, serviceHeader);

                if (membershipClass != null)
                {
                    var specification = MembershipClassObligatoryProductSpecifications.MembershipClassObligatoryProductWithMembershipClassId(membershipClassId);

                    // All existing links for the class are queued for removal first, so the call
                    // replaces the set. A null collection, or one with both lists null or empty,
                    // leaves the class with no obligatory products.
                    var itemToDelete = _membershipClassProductProductRepository.AllMatching(specification, serviceHeader);
                    if (itemToDelete != null)
                        itemToDelete.ForEach(x => _membershipClassProductProductRepository.Remove(x, serviceHeader));

                    // Investment links are added before savings links, each tagged with its
                    // ProductCode. For example, two investment products and one savings product
                    // produce three new rows, which FindAttachedProducts later splits back by that
                    // code.
                    if (obligatoryProductsTuple != null && (obligatoryProductsTuple.InvestmentProductCollection != null &&
                        obligatoryProductsTuple.InvestmentProductCollection.Any()))
                        foreach (var investmentProductDTO in obligatoryProductsTuple.InvestmentProductCollection)
                        {
                            var membershipClassProduct =
                                MembershipClassObligatoryProductFactory.CreateMembershipClassProduct(membershipClass.Id,
                                    (int)ProductCode.InvestmentProduct, investmentProductDTO.Id);
                            _membershipClassProductProductRepository.Add(membershipClassProduct, serviceHeader);
                        }
                    if (obligatoryProductsTuple != null && obligatoryProductsTuple.SavingsProductCollection != null &&
                        obligatoryProductsTuple.SavingsProductCollection.Any())
                        foreach (var savingsProductDTO in obligatoryProductsTuple.SavingsProductCollection)
                        {
                            var membershipClassProduct =
                                MembershipClassObligatoryProductFactory.CreateMembershipClassProduct(membershipClass.Id,
                                    (int)ProductCode.SavingsProduct,
                                    savingsProductDTO.Id);
                            _membershipClassProductProductRepository.Add(membershipClassProduct, serviceHeader);
                        }
                }

                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Null for an empty id or a null repository result. Otherwise the projected list is
        /// returned as is, which may be empty.
        /// </summary>
        public List<MembershipClassAlternateChannelDTO> FindMembershipClassAlternateChannels(Guid membershipClassId, ServiceHeader serviceHeader)
        {
            if (membershipClassId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MembershipClassAlternateChannelSpecifications.MembershipClassAlternateChannelWithMembershipClassId(membershipClassId);
                var alternateChannels = _membershipClassAlternateChannelRepository.AllMatching(specification, serviceHeader);

                if (alternateChannels != null)
                    return alternateChannels.ProjectedAsCollection<MembershipClassAlternateChannelDTO>();
                return null;
            }
        }

        /// <summary>
        /// Returns the first channel of the given type for the class, or null. The two-argument
        /// overload of the same name takes a channel id, not a class id.
        /// </summary>
        public MembershipClassAlternateChannelDTO FindMembershipClassAlternateChannel(Guid membershipClassId,
            int alternateChannelType, ServiceHeader serviceHeader)
        {
            var alternateChannelDTOs = FindMembershipClassAlternateChannels(membershipClassId,
                alternateChannelType, serviceHeader);

            return alternateChannelDTOs != null && alternateChannelDTOs.Any() ? alternateChannelDTOs.FirstOrDefault() : null;
        }

        /// <summary>
        /// Like the class-only overload, but the specification also filters by
        /// alternateChannelType. This is the source FindMembershipClassAlternateChannel takes its
        /// first match from.
        /// </summary>
        public List<MembershipClassAlternateChannelDTO> FindMembershipClassAlternateChannels(Guid membershipClassId,
            int alternateChannelType, ServiceHeader serviceHeader)
        {
            if (membershipClassId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MembershipClassAlternateChannelSpecifications.MembershipClassAlternateChannelWithMembershipClassIdAndAlternateChannelType(membershipClassId, alternateChannelType);
                var alternateChannels = _membershipClassAlternateChannelRepository.AllMatching(specification, serviceHeader);

                if (alternateChannels != null)
                    return alternateChannels.ProjectedAsCollection<MembershipClassAlternateChannelDTO>();
                return null;
            }

        }

        /// <summary>
        /// A null list returns false without opening a scope. An empty list still clears every
        /// existing channel of the class. An unknown class returns false with nothing saved.
        /// </summary>
        public bool UpdateMembershipClassAlternateChannels(Guid membershipClassId, List<MembershipClassAlternateChannelDTO> membershipClassAlternateChannels, ServiceHeader serviceHeader)
        {
            if (membershipClassAlternateChannels != null)
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var membershipClass = _membershipClassRepository.Get(membershipClassId, serviceHeader);
                    if (membershipClass != null)
                    {
                        // The existing channels come back as DTOs from a finder that opens its own
                        // read-only scope. Each one is therefore reloaded by id through the
                        // repository below, so the entity being removed is the one tracked by this
                        // write scope.
                        var existingChannels = FindMembershipClassAlternateChannels(membershipClass.Id, serviceHeader);
                        if (existingChannels != null && existingChannels.Any())
                        {
                            foreach (var channel in existingChannels)
                            {
                                var entity = _membershipClassAlternateChannelRepository.Get(channel.Id, serviceHeader);
                                if (entity != null)
                                    _membershipClassAlternateChannelRepository.Remove(entity, serviceHeader);
                            }
                        }
                        // New channel entities are queued after the removals, so the single
                        // SaveChanges below replaces the old set with the supplied one.
                        if (membershipClassAlternateChannels.Any())
                        {
                            foreach (var channelDTO in membershipClassAlternateChannels)
                            {
                                var channel = MembershipClassAlternateChannelFactory.CreateMembershipClassAlternateChannel(
                                        membershipClass.Id, channelDTO.AlternateChannelType, channelDTO.ValidityPeriod,
                                        channelDTO.DailyLimit);

                                // The factory does not take these three settings, so they are set
                                // afterwards.
                                channel.AutoLock = channelDTO.AutoLock;
                                channel.RequireActivation = channelDTO.RequireActivation;
                                channel.EffectCharges = channelDTO.EffectCharges;

                                _membershipClassAlternateChannelRepository.Add(channel, serviceHeader);

                            }
                        }
                        return scope.SaveChanges(serviceHeader) >= 0;

                    }
                    return false;
                }
            return false;
        }

        /// <summary>
        /// Returns null only for a null DTO. The MembershipClassId is taken from the DTO without
        /// checking that the class exists, and the projected channel is returned whatever
        /// SaveChanges reports.
        /// </summary>
        public MembershipClassAlternateChannelDTO AddMembershipClassAlternateChannel(MembershipClassAlternateChannelDTO membershipClassAlternateChannelDTO, ServiceHeader serviceHeader)
        {
            if (membershipClassAlternateChannelDTO != null)
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var membershipClassAlternateChannel = MembershipClassAlternateChannelFactory.CreateMembershipClassAlternateChannel(membershipClassAlternateChannelDTO.MembershipClassId, membershipClassAlternateChannelDTO.AlternateChannelType, membershipClassAlternateChannelDTO.ValidityPeriod, membershipClassAlternateChannelDTO.DailyLimit);
                    membershipClassAlternateChannel.AutoLock = membershipClassAlternateChannelDTO.AutoLock;
                    membershipClassAlternateChannel.RequireActivation = membershipClassAlternateChannelDTO.RequireActivation;
                    membershipClassAlternateChannel.EffectCharges = membershipClassAlternateChannelDTO.EffectCharges;
                    _membershipClassAlternateChannelRepository.Add(membershipClassAlternateChannel, serviceHeader);
                    // The save result is not checked here, unlike in the other write methods.
                    scope.SaveChanges(serviceHeader);
                    return membershipClassAlternateChannel.ProjectedAs<MembershipClassAlternateChannelDTO>();
                }
            return null;
        }

        /// <summary>
        /// Null DTOs and empty ids return false before a scope is opened, and an unknown channel id
        /// returns false after the lookup.
        /// </summary>
        public bool UpdateMembershipClassAlternateChannel(MembershipClassAlternateChannelDTO membershipClassAlternateChannelDTO, ServiceHeader serviceHeader)
        {
            if (membershipClassAlternateChannelDTO == null || membershipClassAlternateChannelDTO.Id == Guid.Empty)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var membershipClassAlternateChannel = _membershipClassAlternateChannelRepository.Get(membershipClassAlternateChannelDTO.Id, serviceHeader);
                if (membershipClassAlternateChannel != null)
                {
                    // A detached channel is built from the DTO with the same factory and three
                    // flag copies as the add methods. Merge then applies its values to the tracked
                    // entity.
                    var tempMembershipClassAlternateChannel = MembershipClassAlternateChannelFactory.CreateMembershipClassAlternateChannel(membershipClassAlternateChannelDTO.MembershipClassId, membershipClassAlternateChannelDTO.AlternateChannelType, membershipClassAlternateChannelDTO.ValidityPeriod, membershipClassAlternateChannelDTO.DailyLimit);
                    tempMembershipClassAlternateChannel.AutoLock = membershipClassAlternateChannelDTO.AutoLock;
                    tempMembershipClassAlternateChannel.RequireActivation = membershipClassAlternateChannelDTO.RequireActivation;
                    tempMembershipClassAlternateChannel.EffectCharges = membershipClassAlternateChannelDTO.EffectCharges;
                    _membershipClassAlternateChannelRepository.Merge(membershipClassAlternateChannel, tempMembershipClassAlternateChannel, serviceHeader);
                    return scope.SaveChanges(serviceHeader) >= 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Looks up a single channel by its own id. An empty id, or an id with no stored channel,
        /// yields null.
        /// </summary>
        public MembershipClassAlternateChannelDTO FindMembershipClassAlternateChannel(Guid membershipClassAlternateChannelId, ServiceHeader serviceHeader)
        {
            if (membershipClassAlternateChannelId != Guid.Empty)
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var membershipClassAlternateChannel = _membershipClassAlternateChannelRepository.Get(membershipClassAlternateChannelId, serviceHeader);
                    return membershipClassAlternateChannel?.ProjectedAs<MembershipClassAlternateChannelDTO>();
                }
            return null;
        }

        #endregion
    }
}
