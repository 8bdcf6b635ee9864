/*
 * Declares synchronous operations on revenue taxes and their levies, returning plain values rather
 * than Tasks. They cover adding and updating a tax with or without a levy list, listing and paging
 * taxes, reading and updating a tax's levies by its Guid, and computing withholding taxes. Each
 * method takes a ServiceHeader last.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IRevenueTaxAppService
    {
        RevenueTaxDTO AddNewRevenueTax(RevenueTaxDTO revenueTaxDTO, ServiceHeader serviceHeader);
        RevenueTaxDTO AddNewRevenueTax(RevenueTaxDTO revenueTaxDTO, List<LevyDTO> levyDTOs, ServiceHeader serviceHeader);
        Boolean UpdateRevenueTax(RevenueTaxDTO revenueTaxDTO, ServiceHeader serviceHeader);
        Boolean UpdateRevenueTax(RevenueTaxDTO revenueTaxDTO, List<LevyDTO> levyDTOs, ServiceHeader serviceHeader);

        List<RevenueTaxDTO> FindRevenueTaxes(ServiceHeader serviceHeader);
        PageCollectionInfo<RevenueTaxDTO> FindRevenueTaxes(
                                                           Int32 pageIndex, Int32 pageSize,
                                                           ServiceHeader serviceHeader);
        PageCollectionInfo<RevenueTaxDTO> FindRevenueTaxes(string text,
                                                           Int32 pageIndex, Int32 pageSize,
                                                           ServiceHeader serviceHeader);

        RevenueTaxDTO FindRevenueTax(Guid revenueTaxId, ServiceHeader serviceHeader);

        List<LevyDTO> FindLevies(Guid revenueTaxId, ServiceHeader serviceHeader);
        Boolean UpdateLevies(Guid revenueTaxId, List<LevyDTO> levies, ServiceHeader serviceHeader);

        /// <summary>
        /// Returns a list of TariffWrapper values for the revenue tax with the given id and a
        /// totalValue, taking a taxInclusive flag and the debit chart-of-account id, code and name
        /// as further inputs.
        /// </summary>
        List<TariffWrapper> ComputeWithholdingTaxes(Guid revenueTaxId, Decimal totalValue, Boolean taxInclusive,
            Guid debitChartOfAccountId, Int32 debitChartOfAccountCode, String debitChartOfAccountName, ServiceHeader serviceHeader);
    }
}
