/*
 * Reads income adjustments through a repository and returns them as DTOs. It opens a read-only
 * DbContext scope for the call and projects inside it.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.IncomeAdjustmentAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public class IncomeAdjustmentAppService : IIncomeAdjustmentAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<IncomeAdjustment> _incomeAdjustmentRepository;

        /// <summary>
        /// Both dependencies are required. A null one throws ArgumentNullException, so a
        /// misconfigured container fails at construction rather than on the first query.
        /// </summary>
        public IncomeAdjustmentAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<IncomeAdjustment> incomeAdjustmentRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (incomeAdjustmentRepository == null)
                throw new ArgumentNullException("incomeAdjustmentRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _incomeAdjustmentRepository = incomeAdjustmentRepository;
        }

        public List<IncomeAdjustmentDTO> FindIncomeAdjustments(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Projection to DTOs runs inside the using block, so it completes while the
                // read-only scope is still open. The list holds whatever GetAll yields for the
                // header.
                return _incomeAdjustmentRepository.GetAll(serviceHeader).ProjectedAsCollection<IncomeAdjustmentDTO>();
            }
        }
    }
}
