/*
 * Declares the lookup of the branches an employee may work in, given the employee id and the
 * request's service header.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public interface IAuthorizationAppService
    {
        List<BranchDTO> GetBranchesForEmployee(Guid employeeId, ServiceHeader serviceHeader);
    }
}
