/*
 * Declares the application-service contract for foreign exchange rates: create, update, lookup by
 * id, and three FindForeignExchangeRates overloads that differ by whether they page results or
 * filter them by text. Every member is synchronous and takes a ServiceHeader as its last argument.
 */
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AdministrationModule;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public interface IForeignExchangeRateAppService
    {
        ForeignExchangeRateDTO AddNewForeignExchangeRate(ForeignExchangeRateDTO foreignExchangeRateDTO, ServiceHeader serviceHeader);

        bool UpdateForeignExchangeRate(ForeignExchangeRateDTO foreignExchangeRateDTO, ServiceHeader serviceHeader);

        ForeignExchangeRateDTO FindForeignExchangeRate(Guid foreignExchangeRateId, ServiceHeader serviceHeader);

        List<ForeignExchangeRateDTO> FindForeignExchangeRates(ServiceHeader serviceHeader);

        /// <summary>
        /// Unlike every other text-filtered page query in these services, text comes after
        /// pageIndex and pageSize here, so positional callers must keep this order.
        /// </summary>
        PageCollectionInfo<ForeignExchangeRateDTO> FindForeignExchangeRates(int pageIndex, int pageSize, string text, ServiceHeader serviceHeader);

        List<ForeignExchangeRateDTO> FindForeignExchangeRates(string text, ServiceHeader serviceHeader);
    }
}
