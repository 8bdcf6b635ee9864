/*
 * Declares the contract for administering currencies: seeding them, adding, updating and looking
 * them up as CurrencyDTO objects, with every operation taking a ServiceHeader.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System.ServiceModel;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public interface ICurrencyAppService
    {
        #region Methods

        bool SeedCurrencies(ServiceHeader serviceHeader);

        CurrencyDTO AddNewCurrency(CurrencyDTO currencyDTO, ServiceHeader serviceHeader);

        bool UpdateCurrency(CurrencyDTO currencyDTO, ServiceHeader serviceHeader);

        CurrencyDTO FindCurrency(Guid currencyId, ServiceHeader serviceHeader);

        List<CurrencyDTO> FindCurrencies(ServiceHeader serviceHeader);

        /// <summary>
        /// This overload takes a page index, a page size and text, and returns a PageCollectionInfo
        /// rather than a plain list.
        /// </summary>
        PageCollectionInfo<CurrencyDTO> FindCurrencies(int pageIndex, int pageSize, string text,
            ServiceHeader serviceHeader);

        /// <summary>
        /// This overload takes the text argument without paging and returns a plain list.
        /// </summary>
        List<CurrencyDTO> FindCurrencies(string text, ServiceHeader serviceHeader);

        #endregion
    }
}
