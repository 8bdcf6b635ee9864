/*
 * Declares branch lookups: one branch by its numeric code, or every branch, each scoped by the
 * service header.
 */
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public interface IBranchAppService
    {
        BranchDTO FindBranch(int branchCode, ServiceHeader serviceHeader);

        List<BranchDTO> FindBranches(ServiceHeader serviceHeader);
    }
}
