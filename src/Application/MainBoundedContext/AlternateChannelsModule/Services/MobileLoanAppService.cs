/*
 * Creates, updates and looks up mobile loan records as MobileLoanDTO objects, and joins them with
 * per-customer credit scores. Add and update work inside a writable db context scope that ends
 * with SaveChanges, while the finder methods use a read-only scope and project entities to DTOs. A
 * lookup by code can go through the in-memory cache, keyed by application domain name and code.
 * The credit score methods first fetch mobile loans through this service's own finders, then ask
 * the SQL command service for each score and copy loan and loan product fields onto the returned
 * wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.MainBoundedContext.AlternateChannelsModule.Aggregates.MobileLoanAgg;
using Domain.Seedwork;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AlternateChannelsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.Services;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;

namespace Application.MainBoundedContext.AlternateChannelsModule.Services
{
    /// <summary>
    /// <see cref="MobileLoan">mobileLoan</see> application service class.
    /// </summary>
    public class MobileLoanAppService : IMobileLoanAppService
    {
        /// <summary>
        /// The DbContextScopeFactory.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;

        /// <summary>
        /// The MobileLoan repository.
        /// </summary>
        private readonly IRepository<MobileLoan> _mobileLoanRepository;

        /// <summary>
        /// The sql command application service.
        /// </summary>
        private readonly ISqlCommandAppService _sqlCommandAppService;

        /// <summary>
        /// An application cache.
        /// </summary>
        private readonly IAppCache _appCache;

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileLoanAppService" /> class.
        /// </summary>
        /// <param name="dbContextScopeFactory">The db context scope factory.</param>
        /// <param name="mobileLoanRepository">The mobileLoan repository.</param>
        /// <param name="sqlCommandAppService">The sql command application service.</param>
        /// <param name="appCache">The application in-memory cache.</param>
        /// <exception cref="System.ArgumentNullException">dbContextScopeFactory
        /// or
        /// mobileLoanRepository
        /// or
        /// sqlCommandAppService
        /// or
        /// appCache</exception>
        public MobileLoanAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<MobileLoan> mobileLoanRepository, ISqlCommandAppService sqlCommandAppService,
            IAppCache appCache)
        {
            // Each dependency is checked in turn, and the first null one throws
            // ArgumentNullException naming that parameter, so a missing dependency fails at
            // construction rather than inside a later call.
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }

            if (mobileLoanRepository == null)
            {
                throw new ArgumentNullException("mobileLoanRepository");
            }

            if (sqlCommandAppService == null)
            {
                throw new ArgumentNullException("sqlCommandAppService");
            }

            if (appCache == null)
            {
                throw new ArgumentNullException("appCache");
            }

            // The fields are assigned only after all four checks pass, so every method can use
            // them without further null checks.
            this._dbContextScopeFactory = dbContextScopeFactory;
            this._mobileLoanRepository = mobileLoanRepository;
            this._sqlCommandAppService = sqlCommandAppService;
            this._appCache = appCache;
        }

        /// <summary>
        /// Adds a new MobileLoan.
        /// </summary>
        /// <param name="mobileLoanDTO">The mobileLoanDTO.</param>
        /// <param name="serviceHeader">The specified service header.</param>
        /// <returns>Added mobileLoanDTO.</returns>
        public MobileLoanDTO AddNewMobileLoan(MobileLoanDTO mobileLoanDTO, ServiceHeader serviceHeader)
        {
            // A null DTO, or one without a loan product, yields null rather than an exception, so
            // callers must test the result; nothing else in the DTO is validated here.
            if (mobileLoanDTO == null || mobileLoanDTO.LoanProductId == Guid.Empty)
            {
                return null;
            }

            // The entity is declared outside the using block so it can still be projected after
            // the scope has been disposed.
            MobileLoan newMobileLoan;
            using (IDbContextScope scope = _dbContextScopeFactory.Create())
            {
                // The factory takes only the product, disbursement mode, description, term and
                // rate from the DTO, so any Id or Code the caller supplies is ignored.
                newMobileLoan =
                    MobileLoanFactory.CreateMobileLoan(mobileLoanDTO.LoanProductId, mobileLoanDTO.LoanDisbursementModeId,
                        mobileLoanDTO.Description, mobileLoanDTO.TermInMonths, mobileLoanDTO.AnnualPercentageRate);

                // The new code is the largest stored Code plus one, or 1 when the table is empty
                // because ISNULL turns the missing maximum into 0; for example, stored codes 1, 2
                // and 7 give 8. The table name is the configured prefix joined to the repository's
                // pluralized name, and the int result is cast to short, so codes must stay within
                // the short range.
                newMobileLoan.Code = (short) _mobileLoanRepository.DatabaseSqlQuery<int>(string.Format("SELECT ISNULL(MAX(Code),0) + 1 AS Expr1 FROM {0}{1}",
                            DefaultSettings.Instance.TablePrefix, _mobileLoanRepository.Pluralize()), serviceHeader).FirstOrDefault();

                // This flag is not a factory argument, so it is copied onto the entity separately.
                newMobileLoan.DeployToAlternateChannelAccount = mobileLoanDTO.DeployToAlternateChannelAccount;

                // The lock state is set explicitly in both branches, so the entity follows the DTO
                // flag whatever state the factory gave it.
                if (mobileLoanDTO.IsLocked)
                {
                    newMobileLoan.Lock();
                }
                else
                {
                    newMobileLoan.UnLock();
                }

                // The entity is only registered with the repository here; nothing reaches the
                // database until the SaveChanges on the next line.
                _mobileLoanRepository.Add(newMobileLoan, serviceHeader);
                scope.SaveChanges(serviceHeader);
            }

            // The projection uses the in-memory entity, including the code computed above, without
            // reading it back from the database.
            return newMobileLoan.ProjectedAs<MobileLoanDTO>();
        }

        /// <summary>
        /// Updates an existing mobileLoan.
        /// </summary>
        /// <param name="mobileLoanDTO">The specified mobileLoanDTO.</param>
        /// <param name="serviceHeader">The specified service header.</param>
        /// <returns>true if update was successful; otherwise false.</returns>
        public bool UpdateMobileLoan(MobileLoanDTO mobileLoanDTO, ServiceHeader serviceHeader)
        {
            // An update needs both the record Id and a loan product; if either is missing the
            // method returns false without opening a scope.
            if (mobileLoanDTO == null || mobileLoanDTO.Id == Guid.Empty || mobileLoanDTO.LoanProductId == Guid.Empty)
            {
                return false;
            }

            using (IDbContextScope scope = _dbContextScopeFactory.Create())
            {
                // The stored entity is loaded inside the same writable scope that later saves it;
                // if no record has this Id the method returns false.
                var mobileLoan = _mobileLoanRepository.Get(mobileLoanDTO.Id, serviceHeader);
                if (mobileLoan != null)
                {
                    // A fresh entity is built from the DTO instead of editing the loaded one, and
                    // Merge then applies its values to the stored entity.
                    var updatedMobileLoan =
                        MobileLoanFactory.CreateMobileLoan(mobileLoanDTO.LoanProductId, mobileLoanDTO.LoanDisbursementModeId,
                            mobileLoanDTO.Description, mobileLoanDTO.TermInMonths, mobileLoanDTO.AnnualPercentageRate);

                    // The stored Code is carried over, so an update never changes a loan's code,
                    // whatever the DTO holds.
                    updatedMobileLoan.Code = mobileLoan.Code;

                    updatedMobileLoan.DeployToAlternateChannelAccount = mobileLoanDTO.DeployToAlternateChannelAccount;

                    // As in AddNewMobileLoan, the lock state is set in both branches so it matches
                    // the DTO flag.
                    if (mobileLoanDTO.IsLocked)
                    {
                        updatedMobileLoan.Lock();
                    }
                    else
                    {
                        updatedMobileLoan.UnLock();
                    }

                    // The loaded entity is the target and the newly built one supplies the values.
                    _mobileLoanRepository.Merge(mobileLoan, updatedMobileLoan, serviceHeader);

                    // Any non-negative SaveChanges result counts as success, so a save that writes
                    // no rows still returns true.
                    return scope.SaveChanges(serviceHeader) >= 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Finds a list of MobileLoans.
        /// </summary>
        /// <param name="serviceHeader">The specified service header.</param>
        /// <returns>A list of mobileLoanDTO.</returns>
        public List<MobileLoanDTO> FindMobileLoans(ServiceHeader serviceHeader)
        {
            // The read-only scope is never saved, so these queries make no changes to the
            // database.
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MobileLoanSpecifications.DefaultSpec();

                var foundMobileLoans = _mobileLoanRepository.AllMatching(specification, serviceHeader);
                // An empty result returns null rather than an empty list, so callers must handle
                // null.
                if (foundMobileLoans != null && foundMobileLoans.Any())
                {
                    return foundMobileLoans.ProjectedAsCollection<MobileLoanDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Finds a list of MobileLoans.
        /// </summary>
        /// <param name="loanProductId">The loanProductId.</param>
        /// <param name="serviceHeader">The specified service header.</param>
        /// <returns>A list of MobileLoanDTO.</returns>
        public List<MobileLoanDTO> FindMobileLoans(Guid loanProductId, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                // Only mobile loans attached to the given loan product match; as above, no match
                // gives null.
                var specification = MobileLoanSpecifications.MobileLoanWithLoanProductId(loanProductId);

                var foundMobileLoans = _mobileLoanRepository.AllMatching(specification, serviceHeader);
                if (foundMobileLoans != null && foundMobileLoans.Any())
                {
                    return foundMobileLoans.ProjectedAsCollection<MobileLoanDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Finds a list of MobileLoans.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The specified service header.</param>
        /// <returns>
        /// A list of MobileLoans.
        /// </returns>
        public PageCollectionInfo<MobileLoanDTO> FindMobileLoans(int pageIndex, int pageSize,
            ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MobileLoanSpecifications.DefaultSpec();

                // Pages are ordered by SequentialId, so the same page index selects the same
                // records across repeated calls; FindCreditScores relies on this when it walks
                // every page.
                var sortProperties = new List<string>
                {
                    "SequentialId"
                };

                var foundMobileLoans = _mobileLoanRepository.AllMatchingPaged(specification, pageIndex, pageSize,
                    sortProperties, true, serviceHeader);

                // ItemsCount is copied next to the projected page; FindCreditScores treats it as
                // the total number of matches across all pages.
                if (foundMobileLoans != null)
                {
                    var mobileLoansCollection = foundMobileLoans.PageCollection.ProjectedAsCollection<MobileLoanDTO>();
                    var collectionItemsCount = foundMobileLoans.ItemsCount;

                    return new PageCollectionInfo<MobileLoanDTO>
                    {
                        PageCollection = mobileLoansCollection,
                        ItemsCount = collectionItemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Finds a list of MobileLoans.
        /// </summary>
        /// <param name="text">The specified text.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The specified service header.</param>
        /// <returns>A list of MobileLoans.</returns>
        public PageCollectionInfo<MobileLoanDTO> FindMobileLoans(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                // The same paging and ordering apply, but rows are filtered by the full-text
                // specification built from the given text.
                var specification = MobileLoanSpecifications.MobileLoanFullText(text);

                var sortProperties = new List<string>
                {
                    "SequentialId"
                };

                var foundMobileLoans = _mobileLoanRepository.AllMatchingPaged(specification, pageIndex, pageSize,
                    sortProperties, true, serviceHeader);

                if (foundMobileLoans != null)
                {
                    var mobileLoansCollection = foundMobileLoans.PageCollection.ProjectedAsCollection<MobileLoanDTO>();
                    var collectionItemsCount = foundMobileLoans.ItemsCount;

                    return new PageCollectionInfo<MobileLoanDTO>
                    {
                        PageCollection = mobileLoansCollection,
                        ItemsCount = collectionItemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Finds the mobileLoan by its id.
        /// </summary>
        /// <param name="mobileLoanId">The specified mobileLoan id.</param>
        /// <param name="serviceHeader">The specified service header.</param>
        /// <returns>Found mobileLoanDTO.</returns>
        public MobileLoanDTO FindMobileLoan(Guid mobileLoanId, ServiceHeader serviceHeader)
        {
            // An empty id returns null without opening a scope or touching the repository.
            if (mobileLoanId != Guid.Empty)
            {
                using (this._dbContextScopeFactory.CreateReadOnly())
                {
                    var foundMobileLoan = _mobileLoanRepository.Get(mobileLoanId, serviceHeader);
                    if (foundMobileLoan != null)
                    {
                        return foundMobileLoan.ProjectedAs<MobileLoanDTO>();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds a mobile loan by code.
        /// </summary>
        /// <param name="code">The specified code.</param>
        /// <param name="serviceHeader">The specified service header.</param>
        /// <returns>Found MobileLoanDTO.</returns>
        public MobileLoanDTO FindMobileLoan(int code, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                // Several records could match the code; the code below returns only the first
                // projected one.
                var specification = MobileLoanSpecifications.MobileLoanWithCode(code);

                var foundMobileLoans = _mobileLoanRepository.AllMatching(specification, serviceHeader);
                if (foundMobileLoans != null && foundMobileLoans.Any())
                {
                    // Index 0 is safe here because Any() above guarantees at least one match.
                    return foundMobileLoans.ProjectedAsCollection<MobileLoanDTO>()[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Finds a mobile loan by code using memory caching.
        /// </summary>
        /// <param name="code">The specified code.</param>
        /// <param name="serviceHeader">The specified service header.</param>
        /// <returns>Found MobileLoanDTO.</returns>
        public MobileLoanDTO FindCachedMobileLoan(int code, ServiceHeader serviceHeader)
        {
            // The key joins the application domain name with the code, e.g.
            // "Main_MobileLoanWithCode_5", so different domains using the same code get separate
            // entries. On a miss the factory runs FindMobileLoan(int, ServiceHeader) with its own
            // read-only scope. UpdateMobileLoan never removes entries from this cache, so a cached
            // loan may differ from the stored one until the cache drops the entry.
            return _appCache.GetOrAdd($"{serviceHeader.ApplicationDomainName}_MobileLoanWithCode_{code}", () => FindMobileLoan(code, serviceHeader));
        }

        /// <summary>
        /// Finds a CreditScore.
        /// </summary>
        /// <param name="customerId">The specified customerId.</param>
        /// <param name="mobileLoanId">The specified mobileLoanId</param>
        /// <param name="serviceHeader">The specified service header.</param>
        /// <returns>Found CreditScoreWrapper.</returns>
        public CreditScoreWrapper FindCreditScore(Guid customerId, Guid mobileLoanId, ServiceHeader serviceHeader)
        {
            // The loan is read first through FindMobileLoan, which opens its own read-only scope;
            // an empty or unknown id returns null before any credit score query runs.
            var foundMobileLoan = this.FindMobileLoan(mobileLoanId, serviceHeader);
            if (foundMobileLoan != null)
            {
                // A null wrapper from the SQL service is returned as is, without the loan fields.
                var creditScoreWrapper = _sqlCommandAppService.FindCreditScore(customerId, mobileLoanId, serviceHeader);
                if (creditScoreWrapper != null)
                {
                    // The wrapper is filled from the mobile loan DTO, so callers get the score
                    // together with the loan's code, terms, lock state and loan product details.
                    creditScoreWrapper.MobileLoanId = foundMobileLoan.Id;
                    creditScoreWrapper.MobileLoanCode = foundMobileLoan.Code;
                    creditScoreWrapper.MobileLoanDescription = foundMobileLoan.Description;
                    creditScoreWrapper.MobileLoanTermInMonths = foundMobileLoan.TermInMonths;
                    creditScoreWrapper.MobileLoanAnnualPercentageRate = foundMobileLoan.AnnualPercentageRate;
                    creditScoreWrapper.MobileLoanIsLocked = foundMobileLoan.IsLocked;

                    creditScoreWrapper.LoanProductId = foundMobileLoan.LoanProductId;
                    creditScoreWrapper.LoanProductDescription = foundMobileLoan.LoanProductDescription;
                    // Section and category come from the loan product's loan registration data
                    // carried on the DTO.
                    creditScoreWrapper.LoanProductSection =
                        foundMobileLoan.LoanProductLoanRegistrationLoanProductSection;
                    creditScoreWrapper.LoanProductCategory =
                        foundMobileLoan.LoanProductLoanRegistrationLoanProductCategory;
                }

                return creditScoreWrapper;
            }

            return null;
        }

        /// <summary>
        /// Finds all CreditScore.
        /// </summary>
        /// <param name="customerId">The specified customerId.</param>
        /// <param name="serviceHeader">The specified service header.</param>
        /// <returns>Found CreditScoreWrapper list.</returns>
        public List<CreditScoreWrapper> FindCreditScores(Guid customerId, ServiceHeader serviceHeader)
        {
            // All mobile loans are gathered page by page before any score is looked up; the page
            // size is the last entry of the configured PageSizes list, which must not be empty.
            var mobileLoans = new List<MobileLoanDTO>();
            int totalMobileLoansCount = 0, mobileLoansPageIndex = 0;
            int pageSize = DefaultSettings.Instance.PageSizes[DefaultSettings.Instance.PageSizes.Count - 1];
            // Page 0 comes first, and its ItemsCount sets how many records the loop below expects.
            var mobileLoansPageCollection = FindMobileLoans(mobileLoansPageIndex, pageSize, serviceHeader);
            if (mobileLoansPageCollection != null && mobileLoansPageCollection.PageCollection != null)
            {
                totalMobileLoansCount = mobileLoansPageCollection.ItemsCount;
                mobileLoans.AddRange(mobileLoansPageCollection.PageCollection);
                // Further pages are fetched only when the total exceeds one page. With pageSize
                // 100 and 250 loans, page 0 gives 100, then indexes 1 (100 <= 250) and 2 (200 <=
                // 250) are fetched, and index 3 stops the loop because 300 > 250, giving all 250
                // loans.
                if (totalMobileLoansCount > pageSize)
                {
                    mobileLoansPageIndex++;
                    // When the total is an exact multiple of the page size, the final pass
                    // requests the page just past the end, which adds nothing to the list.
                    while ((pageSize * mobileLoansPageIndex) <= totalMobileLoansCount)
                    {
                        mobileLoansPageCollection = FindMobileLoans(mobileLoansPageIndex, pageSize, serviceHeader);
                        // A null page ends the walk early, and only the loans gathered so far get
                        // scores.
                        if (mobileLoansPageCollection == null || mobileLoansPageCollection.PageCollection == null)
                        {
                            break;
                        }
                        mobileLoans.AddRange(mobileLoansPageCollection.PageCollection);
                        mobileLoansPageIndex++;
                    }
                }
            }

            // The list is never null, so this only tests for emptiness; no mobile loans means a
            // null result.
            if (mobileLoans != null && mobileLoans.Any())
            {
                var creditScoreWrappers = new List<CreditScoreWrapper>();
                foreach (var mobileLoan in mobileLoans)
                {
                    // One SQL call is made per mobile loan, and loans for which the service
                    // returns no wrapper are skipped.
                    var creditScoreWrapper = _sqlCommandAppService.FindCreditScore(customerId, mobileLoan.Id,
                        serviceHeader);
                    if (creditScoreWrapper != null)
                    {
                        creditScoreWrapper.MobileLoanId = mobileLoan.Id;
                        creditScoreWrapper.MobileLoanCode = mobileLoan.Code;
                        creditScoreWrapper.MobileLoanDescription = mobileLoan.Description;
                        creditScoreWrapper.MobileLoanTermInMonths = mobileLoan.TermInMonths;
                        creditScoreWrapper.MobileLoanAnnualPercentageRate = mobileLoan.AnnualPercentageRate;
                        creditScoreWrapper.MobileLoanIsLocked = mobileLoan.IsLocked;

                        creditScoreWrapper.LoanProductId = mobileLoan.LoanProductId;
                        creditScoreWrapper.LoanProductDescription = mobileLoan.LoanProductDescription;
                        creditScoreWrapper.LoanProductSection =
                            mobileLoan.LoanProductLoanRegistrationLoanProductSection;
                        creditScoreWrapper.LoanProductCategory =
                            mobileLoan.LoanProductLoanRegistrationLoanProductCategory;

                        // Only non-null wrappers are kept, so the method can return an empty list
                        // when loans exist but none has a score, whereas no loans at all returns
                        // null.
                        creditScoreWrappers.Add(creditScoreWrapper);
                    }
                }

                return creditScoreWrappers;
            }

            return null;
        }
    }
}
