/*
 * Reads one leave type by id and returns it already mapped to LeaveTypeDTO, using the injected
 * scope factory and repository. The constructor rejects null dependencies with
 * ArgumentNullException.
 */
using System;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.LeaveTypeAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    public class LeaveTypeAppService : ILeaveTypeAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<LeaveType> _leaveTypeRepository;

        public LeaveTypeAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<LeaveType> leaveTypeRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (leaveTypeRepository == null)
                throw new ArgumentNullException("leaveTypeRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _leaveTypeRepository = leaveTypeRepository;
        }

        public LeaveTypeDTO FindLeaveType(Guid leaveTypeId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The read-only scope stays open until Get returns, so the mapping to the DTO
                // happens while the context is live.
                return _leaveTypeRepository.Get<LeaveTypeDTO>(leaveTypeId, serviceHeader);
            }
        }
    }
}
