/*
 * Declares the contract for managing petty cashiers: adding, updating, listing all, paging with or
 * without a text search, fetching one by id or by branch, and loading balances. Every member takes
 * a ServiceHeader last.
 */
using Domain.MainBoundedContext.BackOfficeModule;
using Domain.MainBoundedContext.FrontOfficeModule;
using Domain.Seedwork;

using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    /// <summary>
    /// Provides a unified interface for handling petty cashier operations.
    /// </summary>
    public interface IPettyCashierAppService
    {

        PettyCashierDTO AddNewPettyCashier(PettyCashierDTO pettyCashierDTO, ServiceHeader serviceHeader);

        bool UpdatePettyCashier(PettyCashierDTO pettyCashierDTO, ServiceHeader serviceHeader);

        List<PettyCashierDTO> FindPettyCashiers(ServiceHeader serviceHeader);

        PageCollectionInfo<PettyCashierDTO> FindPettyCashiers(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<PettyCashierDTO> FindPettyCashiers(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PettyCashierDTO FindPettyCashier(Guid pettyCashierId, ServiceHeader serviceHeader);

        /// <summary>
        /// Returns a single DTO for a branch, not a list.
        /// </summary>
        PettyCashierDTO FindPettyCashierByBranchId(Guid branchId, ServiceHeader serviceHeader);
        
        /// <summary>
        /// Returns void, so the list passed in is the only channel this signature gives for
        /// balances to reach the caller, and callers must keep their own reference to it.
        /// </summary>
        void FetchPettyCashierBalances(List<PettyCashierDTO> pettyCashiers, ServiceHeader serviceHeader);

    }
}
