/*
 * Manages budget headings arranged as a tree, together with the budget appropriations and budget
 * supplements booked against them, and returns them as DTOs. Each public method opens its own
 * database context scope: a read-only one for lookups and a writable one for adds, updates and
 * removals. Work goes through the three injected repositories, and entities are projected into
 * DTOs on the way out. To list the tree, the headings matched by a parent specification are loaded
 * with their children, then optionally walked depth-first into a flat list with a computed depth,
 * which can also be written back in the background. Appropriation and supplement adds set the sign
 * of the amount from the adjustment type before the factory builds the entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Infrastructure.Crosscutting.Framework.Extensions;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.AccountsModule.Aggregates.BudgetHierarchyAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Domain.MainBoundedContext.AccountsModule.Aggregates.BudgetAppropriationAgg;
using Domain.Seedwork.Specification;
using Domain.MainBoundedContext.AccountsModule.Aggregates.BudgetSupplementAgg;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    /// <summary>
    /// Holds only the injected dependencies and keeps no state between calls, so the methods can be
    /// called in any order; each one opens and disposes its own scope.
    /// </summary>
    public class BudgetHierarchyAppService : IBudgetHierarchyAppService
    {
        /// <summary>
        /// Source of every unit of work here: Create() gives a scope whose SaveChanges persists
        /// repository changes, and CreateReadOnly() is used for queries.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<BudgetHierarchy> _budgetHierarchyRepository;
        private readonly IRepository<BudgetAppropriation> _budgetAppropriationRepository;
        private readonly IRepository<BudgetSupplement> _budgetSupplementRepository;

        /// <summary>
        /// All four dependencies are required. They are checked in the order listed, and the first
        /// null one raises ArgumentNullException naming that parameter.
        /// </summary>
        public BudgetHierarchyAppService(IDbContextScopeFactory dbContextScopeFactory, 
            IRepository<BudgetHierarchy> budgetHierarchyRepository, 
            IRepository<BudgetAppropriation> budgetAppropriationRepository,
            IRepository<BudgetSupplement> budgetSupplementRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (budgetHierarchyRepository == null)
                throw new ArgumentNullException("budgetHierarchyRepository");
            if (budgetAppropriationRepository == null)
                throw new ArgumentNullException("budgetAppropriationRepository");
            if (budgetSupplementRepository == null)
                throw new ArgumentNullException("budgetSupplementRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _budgetHierarchyRepository = budgetHierarchyRepository;
            _budgetAppropriationRepository = budgetAppropriationRepository;
            _budgetSupplementRepository = budgetSupplementRepository;
        }

        /// <summary>
        /// A null DTO returns null before any scope is opened. Depth is not passed to the factory,
        /// so a new heading starts with whatever depth the entity gets by default until a traversal
        /// with updateDepth recomputes it.
        /// </summary>
        public BudgetHierarchyDTO AddNewBudgetHierarchy(BudgetHierarchyDTO budgetHierarchyDTO, ServiceHeader serviceHeader)
        {
            if (budgetHierarchyDTO == null)
                return null;
            using (var scope = _dbContextScopeFactory.Create())
            {
                //Create the budget hierarchy
                var budgetHierachy = BudgetHierarchyFactory.CreateBudgetHierarchy(budgetHierarchyDTO.ParentId, budgetHierarchyDTO.ChartOfAccountId, budgetHierarchyDTO.Description, budgetHierarchyDTO.Category, budgetHierarchyDTO.Remarks);

                // Lock or UnLock is called in both branches, so the stored flag always follows
                // IsLocked on the DTO and not any default the factory might set.
                if (budgetHierarchyDTO.IsLocked)
                    budgetHierachy.Lock();
                else
                    budgetHierachy.UnLock();

                _budgetHierarchyRepository.Add(budgetHierachy, serviceHeader);

                // The count returned by SaveChanges is ignored here, unlike in the appropriation
                // and supplement adds, so the projected DTO is returned whenever no exception is
                // thrown.
                scope.SaveChanges(serviceHeader);

                //Return the DTO after generating the new id
                return budgetHierachy.ProjectedAs<BudgetHierarchyDTO>();
            }
        }

        /// <summary>
        /// Returns false for null input, an empty id or an unknown heading. The update is done by
        /// merging a freshly built entity onto the stored one; the stored depth is carried over.
        /// </summary>
        public bool UpdateBudgetHierarchy(BudgetHierarchyDTO budgetHierarchyDTO, ServiceHeader serviceHeader)
        {
            if (budgetHierarchyDTO == null || budgetHierarchyDTO.Id == Guid.Empty)
                return false;
            using (var scope = _dbContextScopeFactory.Create())
            {
                //Get the original
                var origintalBudgetPlanningHierarchy = _budgetHierarchyRepository.Get(budgetHierarchyDTO.Id, serviceHeader);

                if (origintalBudgetPlanningHierarchy != null)
                {
                    //Create the budget planning hierarchy
                    var budgetHierarchy = BudgetHierarchyFactory.CreateBudgetHierarchy(budgetHierarchyDTO.ParentId, budgetHierarchyDTO.ChartOfAccountId, budgetHierarchyDTO.Description, budgetHierarchyDTO.Category, budgetHierarchyDTO.Remarks);

                    if (budgetHierarchyDTO.IsLocked)
                        budgetHierarchy.Lock();
                    else
                        budgetHierarchy.UnLock();

                    // The Depth on the incoming DTO is never used. Depth only changes through the
                    // tree traversal, and copying it onto the rebuilt entity stops Merge from
                    // replacing the stored value.
                    budgetHierarchy.Depth = origintalBudgetPlanningHierarchy.Depth;

                    // The rebuilt entity is never added to the repository; it only supplies the
                    // new values that Merge applies to the tracked original.
                    _budgetHierarchyRepository.Merge(origintalBudgetPlanningHierarchy, budgetHierarchy, serviceHeader);

                    // Any non-negative count counts as success, so an update that changes no rows
                    // still returns true.
                    return scope.SaveChanges(serviceHeader) >= 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Builds the whole flattened list first and only then filters it by text and pages it in
        /// memory, so every heading is loaded for each page request. It returns null instead of an
        /// empty page when no headings are found, and updateDepth can start the background depth
        /// write-back.
        /// </summary>
        public PageCollectionInfo<BudgetHierarchyDTO> FindBudgetHierarchies(string text, int pageIndex,
            int pageSize, bool updateDepth, bool traverseTree, ServiceHeader serviceHeader)
        {            
            var items = FindBudgetHierarchies(serviceHeader, updateDepth, traverseTree);

            if (items != null && items.Any())
                return items.AsQueryable().AllMatchingPaged(BudgetHierarchyDTOSpecifications.DefaultSpec(text), pageIndex, pageSize);
            return null;        
        }

        /// <summary>
        /// Loads only the headings matched by the ParentBudgetHierarchies specification, with their
        /// Children navigation included so the traversal can go down from them. It returns null,
        /// not an empty list, when nothing matches.
        /// </summary>
        public List<BudgetHierarchyDTO> FindBudgetHierarchies(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = BudgetHierarchySpecifications.ParentBudgetHierarchies();

                var items = _budgetHierarchyRepository.AllMatching(spec, serviceHeader, c=> c.Children);
                if (items != null && items.Any())
                {
                    return items.ProjectedAsCollection<BudgetHierarchyDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null when there are no starting headings. If traverseTree is false, it returns
        /// the projected starting headings unchanged with their stored depths, and updateDepth has
        /// no effect.
        /// </summary>
        public List<BudgetHierarchyDTO> FindBudgetHierarchies(ServiceHeader serviceHeader, bool updateDepth, bool traverseTree)
        {
            var items = FindBudgetHierarchies(serviceHeader);

            if (items != null && items.Any())
            {
                //Compute and store synchronously
                var budgetHierarchiesList = new List<BudgetHierarchyDTO>();
                if(traverseTree)
                { 
                    // Declared as null first so the lambda assigned next can refer to itself and
                    // recurse into children.
                    Action<BudgetHierarchyDTO> traverse = null;

                    traverse = node =>
                    {
                        // Depth is the number of Parent links followed up to a node with no
                        // parent. For example, a node whose parent has a parent with no parent
                        // gets 2. A node whose Parent was not populated on the DTO gets 0.
                        var depth = 0;
                        var current = node;
                        while (current.Parent != null)
                        {
                            current = current.Parent;
                            depth++;
                        }

                        // A fresh DTO is built instead of reusing node, so each list entry carries
                        // the computed depth. Only the listed fields are copied, so Parent and
                        // Children stay unset and the result is a flat list.
                        var budgetHierarchyDTO = new BudgetHierarchyDTO()
                        {
                            Id = node.Id,
                            ParentId = node.ParentId,
                            Description = node.Description,
                            Category = node.Category,
                            Remarks = node.Remarks,
                            ChartOfAccountId = node.ChartOfAccountId,
                            ChartOfAccountAccountCode = node.ChartOfAccountAccountCode,
                            ChartOfAccountAccountName = node.ChartOfAccountAccountName,
                            ChartOfAccountAccountType = node.ChartOfAccountAccountType,
                            ChartOfAccountCostDistributionRuleId = node.ChartOfAccountCostDistributionRuleId,
                            ChartOfAccountCostDistributionRuleDescription = node.ChartOfAccountCostDistributionRuleDescription,
                            ChartOfAccountCurrencyId = node.ChartOfAccountCurrencyId,
                            ChartOfAccountCurrencyISOCode = node.ChartOfAccountCurrencyISOCode,
                            ChartOfAccountCurrencyDescription = node.ChartOfAccountCurrencyDescription,
                            Depth = depth,
                            IsLocked = node.IsLocked,                            
                            CreatedBy = node.CreatedBy,
                            CreatedDate = node.CreatedDate
                        };

                        // The node is added before its children, which gives pre-order: a parent
                        // always comes before its descendants. For A with children B and C, where
                        // B has child D, the list is A, B, D, C.
                        budgetHierarchiesList.Add(budgetHierarchyDTO);

                        if (node.Children != null)
                        {
                            foreach (var item in node.Children)
                            {
                                traverse(item);
                            }
                        }
                    };

                    foreach (var item in items)
                    {
                        traverse(item);
                    }

                    // The write-back runs only when both traverseTree and updateDepth are true and
                    // the walk produced at least one entry.
                    if (updateDepth && budgetHierarchiesList.Any())
                    {
                        //Update the node depth asynchronously
                        Task.Run(async () =>
                        {
                            using (var dbContextScope = _dbContextScopeFactory.Create())
                            {
                                budgetHierarchiesList.ForEach(item =>
                                {
                                    if (item != null)
                                    {
                                        // Each flattened entry is reloaded by id, and ids that no
                                        // longer exist are skipped. All depth changes are then
                                        // saved together in one SaveChangesAsync call.
                                        var budgetHierarchyAggregate = _budgetHierarchyRepository.Get(item.Id, serviceHeader);
                                        if (budgetHierarchyAggregate != null)
                                        {
                                            budgetHierarchyAggregate.Depth = item.Depth;
                                        }
                                    }
                                });

                                await dbContextScope.SaveChangesAsync(serviceHeader);
                            }
                        });
                    }
                }
                else
                {
                    budgetHierarchiesList = items;
                }

                return budgetHierarchiesList;
            }
            return null;           
        }

        /// <summary>
        /// An empty id returns null without opening a scope, and so does an id the repository does
        /// not find.
        /// </summary>
        public BudgetHierarchyDTO FindBudgetHierarchy(Guid budgetHierarchyId, ServiceHeader serviceHeader)
        {
            if (budgetHierarchyId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var item = _budgetHierarchyRepository.Get(budgetHierarchyId, serviceHeader);
                    if (item != null)
                    {
                        return item.ProjectedAs<BudgetHierarchyDTO>();
                    }
                    return null;
                }                
            }
            return null;
        }

        /// <summary>
        /// Same pattern as the heading lookup: null for an empty or unknown id.
        /// </summary>
        public BudgetAppropriationDTO FindBudgetAppropriation(Guid budgetAppropriationId, ServiceHeader serviceHeader)
        {
            if (budgetAppropriationId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var item = _budgetAppropriationRepository.Get(budgetAppropriationId, serviceHeader);
                    if (item != null)
                    {
                        return item.ProjectedAs<BudgetAppropriationDTO>();
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns every appropriation of the heading, with no ordering and no running balance. The
        /// result is null for an empty id or when there are no matches.
        /// </summary>
        public List<BudgetAppropriationDTO> FindBudgetAppropriations(Guid budgetHierarchyId, ServiceHeader serviceHeader)
        {
            if (budgetHierarchyId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = BudgetAppropriationSpecifications.BudgetAppropriationWithBudgetHierarchyId(budgetHierarchyId);
                    var items = _budgetAppropriationRepository.AllMatching(spec, serviceHeader);
                    if (items != null && items.Any())
                    {
                        return items.ProjectedAsCollection<BudgetAppropriationDTO>();
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Only the heading id is checked for empty; postingPeriodId is passed to the specification
        /// exactly as given.
        /// </summary>
        public List<BudgetAppropriationDTO> FindBudgetAppropriations(Guid budgetHierarchyId, Guid postingPeriodId, ServiceHeader serviceHeader)
        {
            if (budgetHierarchyId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = BudgetAppropriationSpecifications
                                                    .BudgetAppropriationByBudgetHierarchyIdAndPostingPeriodId(budgetHierarchyId, postingPeriodId);
                    var items = _budgetAppropriationRepository.AllMatching(spec, serviceHeader);
                    if (items != null && items.Any())
                    {
                        //Order by date ascending
                        var appropriationsBeforeCumulation = items.ProjectedAsCollection<BudgetAppropriationDTO>()
                                                             .OrderBy(x => x.CreatedDate).ToArray();

                        //Compute the cummulative sum to the current position                        
                        decimal cumulativeBalance = 0;

                        // Credits are stored as negative values, so they lower the balance. For
                        // values 100, -30 and 50 in date order, the running balances are 100, 70
                        // and 120.
                        Array.ForEach(appropriationsBeforeCumulation, item =>
                        {
                            cumulativeBalance += item.TotalValue;
                            item.RunningBalance = cumulativeBalance;
                        });

                        return appropriationsBeforeCumulation.ToList();
                    }
                    return null;
                }                
            }
            return null;
        }

        /// <summary>
        /// The store filters the date range and text, sorts by SequentialId and pages the results.
        /// The method returns the page with the total match count, or null if the repository
        /// returns no paged result.
        /// </summary>
        public PageCollectionInfo<BudgetAppropriationDTO> FindBudgetAppropriations(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = BudgetAppropriationSpecifications.BudgetAppropriationFullText(startDate, endDate, text);
                var pagedResult = _budgetAppropriationRepository.AllMatchingPaged(spec, pageIndex, pageSize, new List<string> { "SequentialId" } , true, serviceHeader);
                if (pagedResult != null)
                {
                    var items = pagedResult.PageCollection.ProjectedAsCollection<BudgetAppropriationDTO>();
                    var itemCount = pagedResult.ItemsCount;
                    return new PageCollectionInfo<BudgetAppropriationDTO>() { PageCollection = items, ItemsCount = itemCount };
                }
                return null;
            }
        }

        /// <summary>
        /// A null DTO returns null. An existing entry for the same heading, posting period and
        /// branch raises InvalidOperationException before anything is added, so nothing is saved.
        /// </summary>
        public BudgetAppropriationDTO AddNewBudgetAppropriation(BudgetAppropriationDTO budgetAppropriationDTO, ServiceHeader serviceHeader)
        {
            if (budgetAppropriationDTO == null)
                return null;
            using (var scope = _dbContextScopeFactory.Create())
            {
                //#1 - Prevent duplicate budget appropriations for the same branch
                var spec = BudgetAppropriationSpecifications
                                                   .BudgetAppropriationByBudgetHierarchyIdAndPostingPeriodIdAndBranchId(budgetAppropriationDTO.BudgetHierarchyId, budgetAppropriationDTO.PostingPeriodId, budgetAppropriationDTO.BranchId);
                var items = _budgetAppropriationRepository.AllMatching(spec, serviceHeader);
                if (items != null && items.Any())
                {
                    // The message joins the branch descriptions of every matching entry with
                    // commas, for example "North,East" when two entries match.
                    throw new InvalidOperationException($"Sorry, but a budget appropriation entry already exists for branch '{string.Join(",", items.Select(x => x.Branch.Description))}'!");
                }

                //#2 - Adjust the debit-credit amount
                switch ((BudgetAdjustmentType)budgetAppropriationDTO.AdjustmentType)
                {
                    case BudgetAdjustmentType.Debit:
                        budgetAppropriationDTO.TotalValue = budgetAppropriationDTO.TotalValue * Decimal.One;
                        break;
                    case BudgetAdjustmentType.Credit:
                        budgetAppropriationDTO.TotalValue = budgetAppropriationDTO.TotalValue * Decimal.MinusOne;
                        break;
                    default:
                        break;
                }

                //Create the budget appropriation
                var budgetAppropriation = BudgetAppropriationFactory.CreateBudgetAppropriation(budgetAppropriationDTO.BudgetHierarchyId, budgetAppropriationDTO.PostingPeriodId, budgetAppropriationDTO.BranchId, budgetAppropriationDTO.Description, budgetAppropriationDTO.TotalValue);

                _budgetAppropriationRepository.Add(budgetAppropriation, serviceHeader);

                // A save count of zero makes the method return null instead of the projected DTO.
                var saveResponse = scope.SaveChanges(serviceHeader);

                //Return the DTO after generating the new id
                return (saveResponse > 0) ? budgetAppropriation.ProjectedAs<BudgetAppropriationDTO>() : null;
            }
        }

        /// <summary>
        /// A null list returns false. Entries with an empty id or an id that is not found are
        /// skipped silently, all removals are saved in one call, and the result is true for any
        /// non-negative count, even when nothing was removed.
        /// </summary>
        public bool RemoveBudgetAppropriations(List<BudgetAppropriationDTO> budgetAppropriationDTOs, ServiceHeader serviceHeader)
        {
            if (budgetAppropriationDTOs == null)
                return false;
            using (var scope = _dbContextScopeFactory.Create())
            {
                foreach (var budgetAppropriationDTO in budgetAppropriationDTOs)
                {
                    if (budgetAppropriationDTO.Id != Guid.Empty)
                    {
                        //Mark the budget appropriation for deletion
                        var budgetAppropriation = _budgetAppropriationRepository.Get(budgetAppropriationDTO.Id, serviceHeader);
                        if (budgetAppropriation != null)
                        {
                            _budgetAppropriationRepository.Remove(budgetAppropriation, serviceHeader);
                        }
                    }
                }
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Text-only search with paging in the store, sorted by SequentialId. Returns null if the
        /// repository returns no paged result.
        /// </summary>
        public PageCollectionInfo<BudgetSupplementDTO> FindBudgetSupplements(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = BudgetSupplementSpecifications.BudgetSupplementFullText(text);
                var pagedResult = _budgetSupplementRepository.AllMatchingPaged(spec, pageIndex, pageSize, new List<string> { "SequentialId" }, true, serviceHeader);
                if (pagedResult != null)
                {
                    var items = pagedResult.PageCollection.ProjectedAsCollection<BudgetSupplementDTO>();
                    var itemCount = pagedResult.ItemsCount;
                    return new PageCollectionInfo<BudgetSupplementDTO>() { PageCollection = items, ItemsCount = itemCount };
                }
                return null;
            }
        }

        /// <summary>
        /// Same as the text-only search, but the specification also limits results to the given
        /// date range.
        /// </summary>
        public PageCollectionInfo<BudgetSupplementDTO> FindBudgetSupplements(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = BudgetSupplementSpecifications.BudgetSupplementsWithDateRangeAndFilter(startDate, endDate, text);
                var pagedResult = _budgetSupplementRepository.AllMatchingPaged(spec, pageIndex, pageSize, new List<string> { "SequentialId" }, true, serviceHeader);
                if (pagedResult != null)
                {
                    var items = pagedResult.PageCollection.ProjectedAsCollection<BudgetSupplementDTO>();
                    var itemCount = pagedResult.ItemsCount;
                    return new PageCollectionInfo<BudgetSupplementDTO>() { PageCollection = items, ItemsCount = itemCount };
                }
                return null;
            }
        }

        /// <summary>
        /// Finds supplements where the heading is the source for the posting period. Returns null
        /// for an empty heading id or when none match.
        /// </summary>
        public List<BudgetSupplementDTO> FindBudgetSupplementsWithSourceBudgetHierarchyId(Guid budgetHierarchyId, Guid postingPeriodId, ServiceHeader serviceHeader)
        {
            if (budgetHierarchyId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = BudgetSupplementSpecifications
                                                    .BudgetSupplementWithSourceBudgetHierarchyId(budgetHierarchyId, postingPeriodId);
                    var items = _budgetSupplementRepository.AllMatching(spec, serviceHeader);
                    if (items != null && items.Any())
                    {
                        return items.ProjectedAsCollection<BudgetSupplementDTO>();
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Mirror of the source lookup: it matches the heading as the destination instead. Returns
        /// null for an empty id or no matches.
        /// </summary>
        public List<BudgetSupplementDTO> FindBudgetSupplementsWithDestinationBudgetHierarchyId(Guid budgetHierarchyId, Guid postingPeriodId, ServiceHeader serviceHeader)
        {
            if (budgetHierarchyId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = BudgetSupplementSpecifications
                                                    .BudgetSupplementWithDestinationBudgetHierarchyId(budgetHierarchyId, postingPeriodId);
                    var items = _budgetSupplementRepository.AllMatching(spec, serviceHeader);
                    if (items != null && items.Any())
                    {
                        return items.ProjectedAsCollection<BudgetSupplementDTO>();
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike appropriations, supplements get no duplicate check, so repeated calls add
        /// separate entries. A null DTO returns null.
        /// </summary>
        public BudgetSupplementDTO AddNewBudgetSupplement(BudgetSupplementDTO budgetSupplementDTO, ServiceHeader serviceHeader)
        {
            if (budgetSupplementDTO == null)
                return null;
            using (var scope = _dbContextScopeFactory.Create())
            {
                //#1 - Adjust the debit-credit amount
                switch ((BudgetAdjustmentType)budgetSupplementDTO.AdjustmentType)
                {
                    case BudgetAdjustmentType.Debit:
                        budgetSupplementDTO.Amount = budgetSupplementDTO.Amount * Decimal.One;
                        break;
                    case BudgetAdjustmentType.Credit:
                        budgetSupplementDTO.Amount = budgetSupplementDTO.Amount * Decimal.MinusOne;
                        break;
                    default:
                        break;
                }

                //Create the budget supplement
                var budgetSupplement = BudgetSupplementFactory.CreateBudgetSupplement(budgetSupplementDTO.SourceBudgetHierarchyId, budgetSupplementDTO.DestinationBudgetHierarchyId, budgetSupplementDTO.PostingPeriodId, budgetSupplementDTO.Description, budgetSupplementDTO.Amount, budgetSupplementDTO.ValueDate);

                _budgetSupplementRepository.Add(budgetSupplement, serviceHeader);

                // A save count of zero makes the method return null instead of the projected
                // supplement.
                var saveResponse = scope.SaveChanges(serviceHeader);

                //Return the DTO after generating the new id
                return (saveResponse > 0) ? budgetSupplement.ProjectedAs<BudgetSupplementDTO>() : null;
            }
        }
    }
}
