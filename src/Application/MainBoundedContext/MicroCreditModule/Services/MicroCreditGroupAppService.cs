/*
 * Reads and updates micro-credit group members through one repository. The lookup runs in a
 * read-only DbContext scope and projects the single matching member to a DTO. The update loads a
 * member by id in a writable scope, copies its loan cycle from the DTO and saves.
 */
using System;
using System.Linq;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.MicroCreditModule;
using Domain.MainBoundedContext.MicroCreditModule.Aggregates.MicroCreditGroupMemberAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.MicroCreditModule.Services
{
    public class MicroCreditGroupAppService : IMicroCreditGroupAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<MicroCreditGroupMember> _microCreditGroupMemberRepository;

        public MicroCreditGroupAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<MicroCreditGroupMember> microCreditGroupMemberRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (microCreditGroupMemberRepository == null)
                throw new ArgumentNullException("microCreditGroupMemberRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _microCreditGroupMemberRepository = microCreditGroupMemberRepository;
        }

        public MicroCreditGroupMemberDTO FindMicroCreditGroupMemberByCustomerId(Guid customerId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var microCreditGroupMembers = _microCreditGroupMemberRepository.AllMatching(MicroCreditGroupMemberSpecifications.MicroCreditGroupMemberWithCustomerId(customerId), serviceHeader);

                // Exactly one match is required: no match gives null, and two or more matches for
                // the same customer also give null rather than one of them being picked.
                return microCreditGroupMembers.Count == 1 ? microCreditGroupMembers.Single().ProjectedAs<MicroCreditGroupMemberDTO>() : null;
            }
        }

        public bool UpdateMicroCreditGroupMember(MicroCreditGroupMemberDTO microCreditGroupMemberDTO, ServiceHeader serviceHeader)
        {
            if (microCreditGroupMemberDTO == null)
                return false;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // The member is found by the DTO's Id, not by its customer; an unknown Id returns
                // false without saving.
                var microCreditGroupMember = _microCreditGroupMemberRepository.Get(microCreditGroupMemberDTO.Id, serviceHeader);

                if (microCreditGroupMember == null)
                    return false;

                // Only LoanCycle is taken from the DTO; any other value it carries is ignored.
                microCreditGroupMember.LoanCycle = microCreditGroupMemberDTO.LoanCycle;

                // Success is tested with >= 0, so a save that reports zero changes still returns
                // true.
                return dbContextScope.SaveChanges(serviceHeader) >= 0;
            }
        }
    }
}
