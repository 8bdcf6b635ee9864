/*
 * Creates, updates, looks up and reports on external agency records, each tied to a branch, an
 * agency type and a chart-of-accounts id. Write methods open a context scope, check the branch and
 * type pair for an existing agency through a specification, build the entity with the factory, and
 * commit through SaveChanges on that scope. Read methods use read-only scopes and project entities
 * into DTOs, and they return null rather than an empty result when nothing matches.
 * FetchExternalAgencyBalances works on DTOs the caller has already loaded, filling their balance
 * and statistics fields through the SQL command service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.ExternalAgencyAgg;
using Application.MainBoundedContext.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    /// <summary>
    /// All three dependencies are required: the constructor rejects a null for any of them, so the
    /// methods below use the fields without null checks.
    /// </summary>
    public class ExternalAgencyAppService : IExternalAgencyAppService
    {
        #region Private Fields
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<ExternalAgency> _externalAgencyRepository;
        private readonly ISqlCommandAppService _sqlCommandAppService;
        #endregion

        #region Constructors
        public ExternalAgencyAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<ExternalAgency> externalAgencyRepository,
            ISqlCommandAppService sqlCommandAppService)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (externalAgencyRepository == null)
                throw new ArgumentNullException("externalAgencyRepository");

            if (sqlCommandAppService == null)
                throw new ArgumentNullException("sqlCommandAppService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _externalAgencyRepository = externalAgencyRepository;
            _sqlCommandAppService = sqlCommandAppService;
        }
        #endregion

        #region IExternalAgencyAppService Members

        public ExternalAgencyDTO AddNewExternalAgency(ExternalAgencyDTO externalAgencyDTO, ServiceHeader serviceHeader)
        {
            // Invalid input returns null without opening a scope, so the caller cannot tell a
            // missing DTO apart from an empty branch or chart-of-account id.
            if (externalAgencyDTO == null || externalAgencyDTO.BranchId == Guid.Empty || externalAgencyDTO.ChartOfAccountId == Guid.Empty)
                return null;

            using (var ctx = _dbContextScopeFactory.Create())
            {
                // The specification is built from the branch id and agency type, and any match at
                // all aborts the insert with an exception before an entity is created.
                var spec = ExternalAgencySpecifications.ExternalAgencyWithBranchId(externalAgencyDTO.BranchId, externalAgencyDTO.AgencyType);
                var results = _externalAgencyRepository.AllMatching(spec, serviceHeader);
                if (results != null && results.Any())
                    throw new InvalidOperationException("Sorry, but an external agency already exists for this branch");

                var externalAgency = ExternalAgencyFactory.CreateExternalAgency(externalAgencyDTO.BranchId, externalAgencyDTO.ChartOfAccountId, externalAgencyDTO.Description, externalAgencyDTO.AgencyType);
                // The new Code is the largest existing Code plus one, or 1 when the table is empty
                // because ISNULL turns the missing maximum into 0. For example, a highest Code of
                // 7 gives 8. The table name is the configured prefix joined to the repository's
                // pluralized name, and the int result is narrowed to short.
                externalAgency.Code = (short)_externalAgencyRepository.DatabaseSqlQuery<int>(
                        String.Format("SELECT ISNULL(MAX(Code),0) + 1 AS Expr1 FROM {0}{1}", DefaultSettings.Instance.TablePrefix, _externalAgencyRepository.Pluralize()), serviceHeader).FirstOrDefault();

                // The lock state always comes from the DTO, so it must be set explicitly on every
                // add.
                if (externalAgencyDTO.IsLocked)
                    externalAgency.Lock();
                else
                    externalAgency.UnLock();

                _externalAgencyRepository.Add(externalAgency, serviceHeader);

                // The entity only reaches the database when the scope's SaveChanges runs.
                // Projection happens afterwards, so the returned DTO reflects the saved entity,
                // including its generated Code.
                ctx.SaveChanges(serviceHeader);

                return externalAgency.ProjectedAs<ExternalAgencyDTO>();
            }

        }

        public bool UpdateExternalAgency(ExternalAgencyDTO externalAgencyDTO, ServiceHeader serviceHeader)
        {
            // Unlike the add method, update reports bad input as false instead of null, and it
            // also requires a non-empty Id.
            if (externalAgencyDTO == null || externalAgencyDTO.Id == Guid.Empty || externalAgencyDTO.BranchId == Guid.Empty || externalAgencyDTO.ChartOfAccountId == Guid.Empty)
                return false;

           using (var ctx = _dbContextScopeFactory.Create())
           {
               var originalValue = _externalAgencyRepository.Get(externalAgencyDTO.Id, serviceHeader);
               if (originalValue != null)
               {
                   // The duplicate check uses the stored BranchId rather than the DTO's, so an
                   // update can never move an agency to another branch. Matches with the same Id
                   // are ignored so that the record does not collide with itself.
                   var spec = ExternalAgencySpecifications.ExternalAgencyWithBranchId(originalValue.BranchId, externalAgencyDTO.AgencyType);
                   var results = _externalAgencyRepository.AllMatching(spec, serviceHeader);
                   if (results != null && results.Any(x => x.Id != originalValue.Id))
                       throw new InvalidOperationException("Sorry, but an external agency already exists for this branch");

                   // A fresh entity is built only to carry the new values. Merge then copies them
                   // onto the tracked original, and the Code is carried over so an agency's number
                   // stays the same across updates.
                   var modifiedValue = ExternalAgencyFactory.CreateExternalAgency(originalValue.BranchId, externalAgencyDTO.ChartOfAccountId, externalAgencyDTO.Description, externalAgencyDTO.AgencyType);
                   modifiedValue.Code = originalValue.Code;

                   if (externalAgencyDTO.IsLocked)
                       modifiedValue.Lock();
                   else
                       modifiedValue.UnLock();

                   _externalAgencyRepository.Merge(originalValue, modifiedValue, serviceHeader);
                   // Any non-negative count counts as success, including 0 when the merge changed
                   // nothing.
                   return ctx.SaveChanges(serviceHeader) >= 0;
               }

               // An Id with no stored agency yields false, the same result as invalid input.
               return false;
           }
        }

        public List<ExternalAgencyDTO> FindExternalAgencies(ServiceHeader serviceHeader)
        {
            using (var ctx = _dbContextScopeFactory.CreateReadOnly())
            {
                var results = _externalAgencyRepository.GetAll(serviceHeader);
                // An empty table gives null rather than an empty list, so callers must check for
                // null.
                return results != null && results.Any()
                    ? results.ProjectedAsCollection<ExternalAgencyDTO>()
                    : null;
            }
        }

        public PageCollectionInfo<ExternalAgencyDTO> FindExternalAgencies(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var ctx = _dbContextScopeFactory.CreateReadOnly())
            {
                var spec = ExternalAgencySpecifications.DefaultSpec();
                // Paging is ordered by SequentialId, which keeps page boundaries stable between
                // calls.
                var orderByFileds = new List<string>() { "SequentialId" };
                var results = _externalAgencyRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderByFileds, true, serviceHeader);
                if (results != null)
                {
                    // Only the current page is projected. ItemsCount is the repository's total
                    // across all pages, not the size of this page.
                    var pagedResult = results.PageCollection.ProjectedAsCollection<ExternalAgencyDTO>();
                    var pageCollectionInfo = new PageCollectionInfo<ExternalAgencyDTO>()
                    {
                        PageCollection = pagedResult,
                        ItemsCount = results.ItemsCount
                    };

                    return pageCollectionInfo;
                }

                return null;
            }
        }

        public PageCollectionInfo<ExternalAgencyDTO> FindExternalAgencies(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var ctx = _dbContextScopeFactory.CreateReadOnly())
            {
                // Identical to the unfiltered pager except that the specification filters on the
                // given text.
                var spec = ExternalAgencySpecifications.ExternalAgencyFullText(text);
                var orderByFileds = new List<string>() { "SequentialId" };
                var results = _externalAgencyRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderByFileds, true, serviceHeader);
                if (results != null)
                {
                    var pagedResult = results.PageCollection.ProjectedAsCollection<ExternalAgencyDTO>();
                    var pageCollectionInfo = new PageCollectionInfo<ExternalAgencyDTO>()
                    {
                        PageCollection = pagedResult,
                        ItemsCount = results.ItemsCount
                    };

                    return pageCollectionInfo;
                }

                return null;
            }
        }

        public ExternalAgencyDTO FindExternalAgency(Guid externalAgencyId, ServiceHeader serviceHeader)
        {
            // An empty id returns null without opening a scope.
            if (externalAgencyId != Guid.Empty)
            {
                using (var ctx = _dbContextScopeFactory.CreateReadOnly())
                {
                    var result = _externalAgencyRepository.Get(externalAgencyId, serviceHeader);
                    return result != null
                        ? result.ProjectedAs<ExternalAgencyDTO>()
                        : null;
                }
            }

            return null;
        }

        public ExternalAgencyDTO FindExternalAgencyByBranchId(Guid branchId, int agencyType, ServiceHeader serviceHeader)
        {
            if (branchId != Guid.Empty)
            {
                using (var ctx = _dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = ExternalAgencySpecifications.ExternalAgencyWithBranchId(branchId, agencyType);
                    var result = _externalAgencyRepository.AllMatching(spec, serviceHeader);
                    if (result != null && result.Any())
                    {
                        var agencies = result.ProjectedAsCollection<ExternalAgencyDTO>();
                        if (agencies != null && agencies.Any())
                            return agencies.Count == 1 ? agencies[0] : null;

                        return null;
                    }

                    return null;
                }
            }

            return null;
        }

        public void FetchExternalAgencyBalances(List<ExternalAgencyDTO> externalAgencies, ServiceHeader serviceHeader)
        {
           if (externalAgencies != null && externalAgencies.Any())
           {
               // The passed DTOs are changed in place and nothing is returned. Each agency costs
               // two separate SQL calls, so the time grows with the list length.
               externalAgencies.ForEach(externalAgency =>
               {
                   // The book balance is the ledger balance as of the current moment. The constant
                   // arguments are passed through unchanged.
                   externalAgency.BookBalance = _sqlCommandAppService.FindGlAccountBalance(externalAgency.ChartOfAccountId, DateTime.Now, 2, serviceHeader, 30);
                   // The statistics cover the span from midnight today up to now. The tuple's
                   // three items map in order to total credits, total debits and item count.
                   var tupleGlTotals = _sqlCommandAppService.FindGlAccountStatistics(externalAgency.ChartOfAccountId, DateTime.Today, DateTime.Now, 2, serviceHeader);
                   externalAgency.TotalCredits = tupleGlTotals.Item1;
                   externalAgency.TotalDebits = tupleGlTotals.Item2;
                   externalAgency.ItemsCount = tupleGlTotals.Item3;
               });
           }
        }
        #endregion
    }
}
