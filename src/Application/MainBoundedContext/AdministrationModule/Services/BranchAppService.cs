/*
 * Looks up branches in a read-only scope and returns them as BranchDTO, either one branch by
 * numeric code or all branches together.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public class BranchAppService : IBranchAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Branch> _branchRepository;

        /// <summary>
        /// Both dependencies are required; a null one throws ArgumentNullException.
        /// </summary>
        public BranchAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Branch> branchRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (branchRepository == null)
                throw new ArgumentNullException("branchRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _branchRepository = branchRepository;
        }

        #region IBranchAppService Members

        public BranchDTO FindBranch(int branchCode, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var branchDTOs = _branchRepository.AllMatching<BranchDTO>(new DirectSpecification<Branch>(x => x.Code == branchCode), serviceHeader);

                // When several branches share a code, only the first one returned is used; no
                // match gives null rather than an exception.
                return branchDTOs.Count > 0 ? branchDTOs[0] : null;
            }
        }

        public List<BranchDTO> FindBranches(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // No filter is applied here, so callers receive every branch for the service
                // header.
                return _branchRepository.GetAll<BranchDTO>(serviceHeader);
            }
        }

        #endregion
    }
}
