/*
 * Returns a customer's pay slips as DTOs, selecting them through a customer-id specification
 * inside a read-only DbContext scope.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PaySlipAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public class PaySlipAppService : IPaySlipAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<PaySlip> _paySlipRepository;

        /// <summary>
        /// Both dependencies are required; a null one throws ArgumentNullException when the service
        /// is built.
        /// </summary>
        public PaySlipAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<PaySlip> paySlipRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (paySlipRepository == null)
                throw new ArgumentNullException("paySlipRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _paySlipRepository = paySlipRepository;
        }

        public List<PaySlipDTO> FindLoanAppraisalPaySlipsByCustomerId(Guid customerId, Guid loanProductId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Matching pay slips are projected to DTOs before the read-only scope is disposed
                // at the end of the using block.
                return _paySlipRepository.AllMatching(PaySlipSpecifications.PaySlipWithCustomerId(customerId), serviceHeader).ProjectedAsCollection<PaySlipDTO>();
            }
        }
    }
}
