/*
 * Contract for finding a customer's micro-credit group membership as a DTO and for updating a
 * group member, the update reporting success as a bool.
 */
using System;
using Application.MainBoundedContext.DTO.MicroCreditModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.MicroCreditModule.Services
{
    public interface IMicroCreditGroupAppService
    {
        MicroCreditGroupMemberDTO FindMicroCreditGroupMemberByCustomerId(Guid customerId, ServiceHeader serviceHeader);

        bool UpdateMicroCreditGroupMember(MicroCreditGroupMemberDTO microCreditGroupMemberDTO, ServiceHeader serviceHeader);
    }
}
