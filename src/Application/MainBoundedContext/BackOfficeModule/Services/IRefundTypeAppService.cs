/*
 * Declares the service contract for refund types and the commissions attached to them. It covers
 * adding and updating a type with or without a commission list, finding types as a list, a page,
 * or by Guid or int code, and reading or updating a type's commissions. Every member takes a
 * ServiceHeader last.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface IRefundTypeAppService
    {
        RefundTypeDTO AddNewRefundType(RefundTypeDTO refundTypeDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// With a commission list, adding a refund type returns only a bool, whereas the overload
        /// above returns the RefundTypeDTO.
        /// </summary>
        bool AddNewRefundType(RefundTypeDTO refundTypeDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader);
        bool UpdateRefundType(RefundTypeDTO refundTypeDTO, ServiceHeader serviceHeader);
        bool UpdateRefundType(RefundTypeDTO refundTypeDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader);
        List<RefundTypeDTO> FindRefundTypes(ServiceHeader serviceHeader);
        PageCollectionInfo<RefundTypeDTO> FindRefundTypes(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        PageCollectionInfo<RefundTypeDTO> FindRefundTypes(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        RefundTypeDTO FindRefundType(Guid refundTypeId, ServiceHeader serviceHeader);
        /// <summary>
        /// Looks a type up by its int code instead of its Guid.
        /// </summary>
        RefundTypeDTO FindRefundType(int code, ServiceHeader serviceHeader);
        List<CommissionDTO> FindCommissions(Guid refundTypeId, ServiceHeader serviceHeader);
        /// <summary>
        /// Has the same input and result type as FindCommissions above.
        /// </summary>
        List<CommissionDTO> FindCachedCommissions(Guid refundTypeId, ServiceHeader serviceHeader);
        bool UpdateCommissions(Guid refundTypeId, List<CommissionDTO> commissions, ServiceHeader serviceHeader);
    }
}
