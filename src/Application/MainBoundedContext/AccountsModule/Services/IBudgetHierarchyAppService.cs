/*
 * Contract for budget data in three layers: hierarchies, appropriations attached to a hierarchy
 * and optionally narrowed to a posting period, and supplements that reference a source and a
 * destination hierarchy. Every method takes a ServiceHeader. Single adds return the stored DTO,
 * while the hierarchy update and the bulk appropriation removal return a bool. Listing is offered
 * both in full and paged. Paged queries take a text filter, and some also take a date range.
 */
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IBudgetHierarchyAppService
    {
        BudgetHierarchyDTO AddNewBudgetHierarchy(BudgetHierarchyDTO budgetHierarchyDTO, ServiceHeader serviceHeader);

        bool UpdateBudgetHierarchy(BudgetHierarchyDTO budgetHierarchyDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Unlike the list overload further down, updateDepth and traverseTree have no defaults
        /// here, so paged callers must state both.
        /// </summary>
        PageCollectionInfo<BudgetHierarchyDTO> FindBudgetHierarchies(string text, int pageIndex, int pageSize, bool updateDepth, bool traverseTree, ServiceHeader serviceHeader);

        List<BudgetHierarchyDTO> FindBudgetHierarchies(ServiceHeader serviceHeader);

        List<BudgetHierarchyDTO> FindBudgetHierarchies(ServiceHeader serviceHeader, bool updateDepth, bool traverseTree);

        BudgetHierarchyDTO FindBudgetHierarchy(Guid budgetHierarchyId, ServiceHeader serviceHeader);

        BudgetAppropriationDTO FindBudgetAppropriation(Guid budgetAppropriationId, ServiceHeader serviceHeader);

        List<BudgetAppropriationDTO> FindBudgetAppropriations(Guid budgetHierarchyId, ServiceHeader serviceHeader);

        List<BudgetAppropriationDTO> FindBudgetAppropriations(Guid budgetHierarchyId, Guid postingPeriodId, ServiceHeader serviceHeader);

        PageCollectionInfo<BudgetAppropriationDTO> FindBudgetAppropriations(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        BudgetAppropriationDTO AddNewBudgetAppropriation(BudgetAppropriationDTO budgetAppropriationDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Removal works on a list of appropriation DTOs and reports a single bool for the whole
        /// batch rather than one per item.
        /// </summary>
        bool RemoveBudgetAppropriations(List<BudgetAppropriationDTO> budgetAppropriationDTOs, ServiceHeader serviceHeader);

        PageCollectionInfo<BudgetSupplementDTO> FindBudgetSupplements(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<BudgetSupplementDTO> FindBudgetSupplements(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// This method and the next split supplements by whether the given hierarchy is the
        /// supplement's source or its destination, each scoped to one posting period.
        /// </summary>
        List<BudgetSupplementDTO> FindBudgetSupplementsWithSourceBudgetHierarchyId(Guid budgetHierarchyId, Guid postingPeriodId, ServiceHeader serviceHeader);

        List<BudgetSupplementDTO> FindBudgetSupplementsWithDestinationBudgetHierarchyId(Guid budgetHierarchyId, Guid postingPeriodId, ServiceHeader serviceHeader);

        BudgetSupplementDTO AddNewBudgetSupplement(BudgetSupplementDTO budgetSupplementDTO, ServiceHeader serviceHeader);
    }
}
