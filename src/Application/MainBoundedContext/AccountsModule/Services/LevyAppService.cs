/*
 * Returns the splits of a levy, matched on LevyId, read inside a read-only DbContext scope and
 * mapped to LevySplitDTO by the repository.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LevyAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class LevyAppService : ILevyAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<LevySplit> _levySplitRepository;

        public LevyAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<LevySplit> levySplitRepository)
        {
            // Both dependencies are required, and construction fails at once with an
            // ArgumentNullException naming the missing one.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (levySplitRepository == null)
                throw new ArgumentNullException("levySplitRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _levySplitRepository = levySplitRepository;
        }

        #region ILevyAppService Members

        public List<LevySplitDTO> FindLevySplits(Guid levyId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Unlike the by-id lookups in the product services, there is no guard on an empty
                // levyId here, so the query runs with whatever id is given and returns the
                // repository's list as is.
                return _levySplitRepository.AllMatching<LevySplitDTO>(new DirectSpecification<LevySplit>(x => x.LevyId == levyId), serviceHeader);
            }
        }

        #endregion
    }
}
