/*
 * Declares the service contract for mobile-to-bank collection records: adding, updating, and
 * looking them up by integer code, by customer account, or through a filtered, paged text search.
 * Every operation also takes a ServiceHeader.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IMobileToBankCollectionAppService
    {

        MobileToBankCollectionDTO AddNewMobileToBankCollection(MobileToBankCollectionDTO mobileToBankCollectionDTO, ServiceHeader serviceHeader);

        bool UpdateMobileToBankCollection(MobileToBankCollectionDTO mobileToBankCollectionDTO, ServiceHeader serviceHeader);

        MobileToBankCollectionDTO FindMobileToBankCollection(int code, ServiceHeader serviceHeader);

        List<MobileToBankCollectionDTO> FindMobileToBankCollectionsByCustomerAccountId(Guid customerAccountId, ServiceHeader serviceHeader);

        /// <summary>
        /// The filter arrives as a plain int, and results come back wrapped in PageCollectionInfo
        /// for the requested page index and size.
        /// </summary>
        PageCollectionInfo<MobileToBankCollectionDTO> FindMobileToBankCollections(string text, int mobileToBankCollectionFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
