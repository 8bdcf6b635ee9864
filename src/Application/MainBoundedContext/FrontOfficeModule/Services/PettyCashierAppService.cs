/*
 * Creates, updates and reads petty cashier records through a repository, converting entities to
 * and from PettyCashierDTO. Each write runs in its own context scope and is committed with
 * SaveChanges, while reads open a read-only scope. Adding refuses a branch that already has a
 * cashier and numbers the new record from the table's highest code. Updating builds a fresh entity
 * from the DTO but keeps the stored branch and code, then merges it onto the stored record.
 * FetchPettyCashierBalances fills figures on DTOs already loaded, calling the SQL command service
 * twice per cashier.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PettyCashierAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    public class PettyCashierAppService : IPettyCashierAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<PettyCashier> _pettyCashierRepository;
        private readonly ISqlCommandAppService _sqlCommandAppService;

        public PettyCashierAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<PettyCashier> pettyCashierRepository,
            ISqlCommandAppService sqlCommandAppService)
        {
            // Each dependency is required, so a null one fails at construction instead of on first
            // use.
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (pettyCashierRepository == null) throw new ArgumentNullException("pettyCashierRepository");
            if (sqlCommandAppService == null) throw new ArgumentNullException(nameof(sqlCommandAppService));

            _dbContextScopeFactory = dbContextScopeFactory;
            _pettyCashierRepository = pettyCashierRepository;
            _sqlCommandAppService = sqlCommandAppService;
        }

        /// <summary>
        /// Returns null without opening a scope when the DTO is null or lacks a branch or chart of
        /// account. Otherwise it throws if the branch already has a cashier, or returns the saved
        /// entity projected back to a DTO.
        /// </summary>
        public PettyCashierDTO AddNewPettyCashier(PettyCashierDTO pettyCashierDTO, ServiceHeader serviceHeader)
        {
            if (pettyCashierDTO != null && pettyCashierDTO.BranchId != Guid.Empty && pettyCashierDTO.ChartOfAccountId != Guid.Empty)
            {
                using (var ctx = _dbContextScopeFactory.Create())
                {
                    var spec = PettyCashierSpecifications.PettyCashierWithBranchId(pettyCashierDTO.BranchId);

                    // The branch lookup runs in the same scope as the insert and save that follow.
                    var currentPettyCashiers = _pettyCashierRepository.AllMatching(spec, serviceHeader);
                    if (currentPettyCashiers != null && currentPettyCashiers.Any())
                        throw new InvalidOperationException("Sorry, but a petty cashier already exists for this branch");

                    var pettyCashier = PettyCashierFactory.CreatePettyCashier(pettyCashierDTO.BranchId, pettyCashierDTO.ChartOfAccountId, pettyCashierDTO.Description);
                    // The new code is one past the highest existing Code, or 1 on an empty table
                    // because ISNULL turns the null MAX into 0. For example, existing codes 1, 2
                    // and 5 give 6. The table name is the configured prefix joined to the
                    // repository's pluralized name.
                    pettyCashier.Code = (short)_pettyCashierRepository.DatabaseSqlQuery<int>(string.Format("SELECT ISNULL(MAX(Code),0) + 1 AS Expr1 FROM {0}{1}", DefaultSettings.Instance.TablePrefix, _pettyCashierRepository.Pluralize()), serviceHeader).FirstOrDefault();

                    // The lock state is set separately because the factory only takes branch,
                    // chart of account and description.
                    if (pettyCashierDTO.IsLocked) pettyCashier.Lock();
                    else pettyCashier.UnLock();

                    _pettyCashierRepository.Add(pettyCashier, serviceHeader);
                    ctx.SaveChanges(serviceHeader);

                    return pettyCashier.ProjectedAs<PettyCashierDTO>();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false when the DTO is incomplete or no record has its Id. Otherwise it returns
        /// true once SaveChanges returns, since any non-negative count, including zero changes,
        /// passes the check.
        /// </summary>
        public bool UpdatePettyCashier(PettyCashierDTO pettyCashierDTO, ServiceHeader serviceHeader)
        {
            if (pettyCashierDTO != null && pettyCashierDTO.Id != Guid.Empty && pettyCashierDTO.BranchId != Guid.Empty && pettyCashierDTO.ChartOfAccountId != Guid.Empty)
            {
                using (var ctx = _dbContextScopeFactory.Create())
                {
                    var currentPettyCashier = _pettyCashierRepository.Get(pettyCashierDTO.Id, serviceHeader);
                    if (currentPettyCashier != null)
                    {
                        // The branch comes from the stored record, not the DTO, so an update
                        // cannot move a cashier to another branch. The DTO's BranchId only has to
                        // be non-empty to pass the guard.
                        var pettyCashier = PettyCashierFactory.CreatePettyCashier(currentPettyCashier.BranchId, pettyCashierDTO.ChartOfAccountId, pettyCashierDTO.Description);
                        // The stored code is copied so the merged values keep the existing number.
                        pettyCashier.Code = currentPettyCashier.Code;

                        if (pettyCashierDTO.IsLocked) pettyCashier.Lock();
                        else pettyCashier.UnLock();

                        _pettyCashierRepository.Merge(currentPettyCashier, pettyCashier, serviceHeader);

                        return ctx.SaveChanges(serviceHeader) >= 0;
                    }

                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null rather than an empty list when the repository yields no cashiers.
        /// </summary>
        public List<PettyCashierDTO> FindPettyCashiers(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var pettyCashiers = _pettyCashierRepository.GetAll(serviceHeader);
                if (pettyCashiers != null && pettyCashiers.Any())
                {
                    return pettyCashiers.ProjectedAsCollection<PettyCashierDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Pages through every cashier sorted by SequentialId, passing the flag after the sort list
        /// through as given. ItemsCount is copied from the repository result unchanged, next to the
        /// projected page. Returns null when the repository returns null.
        /// </summary>
        public PageCollectionInfo<PettyCashierDTO> FindPettyCashiers(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = PettyCashierSpecifications.DefaultSpec();

                var pageCollection = _pettyCashierRepository.AllMatchingPaged(spec, pageIndex, pageSize, new List<string>() { "SequentialId" }, true, serviceHeader);
                if (pageCollection != null)
                {
                    var itemsCount = pageCollection.ItemsCount;
                    var pageCollectionTemp = pageCollection.PageCollection.ProjectedAsCollection<PettyCashierDTO>();
                    var result = new PageCollectionInfo<PettyCashierDTO>
                    {
                        PageCollection = pageCollectionTemp,
                        ItemsCount = itemsCount
                    };

                    return result;
                }
                return null;
            }
        }

        /// <summary>
        /// Same paging and projection as the overload above, but filtered by the full-text
        /// specification built from text.
        /// </summary>
        public PageCollectionInfo<PettyCashierDTO> FindPettyCashiers(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = PettyCashierSpecifications.PettyCashierFullText(text);

                var pageCollection = _pettyCashierRepository.AllMatchingPaged(spec, pageIndex, pageSize, new List<string>() { "SequentialId" }, true, serviceHeader);
                if (pageCollection != null)
                {
                    var itemsCount = pageCollection.ItemsCount;
                    var pageCollectionTemp = pageCollection.PageCollection.ProjectedAsCollection<PettyCashierDTO>();
                    var result = new PageCollectionInfo<PettyCashierDTO>
                    {
                        PageCollection = pageCollectionTemp,
                        ItemsCount = itemsCount
                    };

                    return result;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null for an empty Id or when no record matches.
        /// </summary>
        public PettyCashierDTO FindPettyCashier(Guid pettyCashierId, ServiceHeader serviceHeader)
        {
            if (pettyCashierId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var pettyCashier = _pettyCashierRepository.Get(pettyCashierId, serviceHeader);
                    if (pettyCashier != null)
                    {
                        return pettyCashier.ProjectedAs<PettyCashierDTO>();
                    }
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Returns a DTO only when exactly one cashier matches the branch. Both none and several
        /// give null, so duplicates never yield an arbitrary pick.
        /// </summary>
        public PettyCashierDTO FindPettyCashierByBranchId(Guid branchId, ServiceHeader serviceHeader)
        {
            if (branchId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = PettyCashierSpecifications.PettyCashierWithBranchId(branchId);

                    var pettyCashiers = _pettyCashierRepository.AllMatching(spec, serviceHeader);
                    if (pettyCashiers != null && pettyCashiers.Any())
                    {
                        var pettyCashierDTOs = pettyCashiers.ProjectedAsCollection<PettyCashierDTO>();
                        if (pettyCashierDTOs != null && pettyCashierDTOs.Any())
                        {
                            // The count is checked on the projected list, so with two matches for
                            // a branch this returns null.
                            return pettyCashierDTOs.Count == 1 ? pettyCashierDTOs[0] : null;
                        }
                        return null;
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Changes the given DTOs in place and returns nothing; a null or empty list is ignored.
        /// </summary>
        public void FetchPettyCashierBalances(List<PettyCashierDTO> pettyCashiers, ServiceHeader serviceHeader)
        {
            if (pettyCashiers != null && pettyCashiers.Any())
            {
                pettyCashiers.ForEach(pettyCashier =>
                {
                    // The book balance is the general ledger balance of the cashier's chart of
                    // account as of now, across any transaction type. The final argument is passed
                    // to the SQL service as given.
                    pettyCashier.BookBalance = _sqlCommandAppService.FindGlAccountBalance(pettyCashier.ChartOfAccountId, DateTime.Now, (int)ERPTransactionTypeEnum.Any, serviceHeader, 30);

                    // Statistics cover today from midnight up to now. The tuple's first three
                    // items are read as credits, debits and item count in that order, so the
                    // service must return them in that order.
                    var stats = _sqlCommandAppService.FindGlAccountStatistics(pettyCashier.ChartOfAccountId, DateTime.Today, DateTime.Now, (int)ERPTransactionTypeEnum.Any, serviceHeader);
                    pettyCashier.TotalCredits = stats.Item1;
                    pettyCashier.TotalDebits = stats.Item2;
                    pettyCashier.ItemsCount = stats.Item3;
                });
            }
        }
    }
}
