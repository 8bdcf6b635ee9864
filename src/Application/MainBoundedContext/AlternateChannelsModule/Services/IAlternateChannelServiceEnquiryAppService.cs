/*
 * Declares adding alternate channel service enquiries, paging through them by date range, service
 * type, text and customer filter, fulfilling a batch of them, and checking a customer's pending
 * enquiries for a service type.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AlternateChannelsModule.Services
{
    public interface IAlternateChannelServiceEnquiryAppService
    {
        AlternateChannelServiceEnquiryDTO AddNewAlternateChannelServiceEnquiry(AlternateChannelServiceEnquiryDTO alternateChannelServiceEnquiryDTO, ServiceHeader serviceHeader);

        PageCollectionInfo<AlternateChannelServiceEnquiryDTO> FindAlternateChannelServiceEnquiries(DateTime startDate, DateTime endDate, int serviceType, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Same search as above with an extra integer status filter placed before the service type.
        /// </summary>
        PageCollectionInfo<AlternateChannelServiceEnquiryDTO> FindAlternateChannelServiceEnquiries(DateTime startDate, DateTime endDate, int status, int serviceType, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes a list and returns one bool for the whole batch.
        /// </summary>
        bool FulFillAlternateChannelServiceEnquiries(List<AlternateChannelServiceEnquiryDTO> alternateChannelServiceEnquiryDTOs, ServiceHeader serviceHeader);

        bool ValidatePendingAlternateChannelServiceEnquiries(Guid customerId, int serviceType, ServiceHeader serviceHeader);
    }
}
