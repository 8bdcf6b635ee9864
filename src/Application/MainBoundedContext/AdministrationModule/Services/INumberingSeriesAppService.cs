/*
 * Declares the synchronous contract for numbering series and their entries. Series are added,
 * updated and found through several overloads, while entries are searched within one series,
 * fetched by id, or allocated. Each call carries a ServiceHeader last.
 */
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AdministrationModule;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public interface INumberingSeriesAppService
    {
        NumberingSeriesDTO AddNewNumberingSeries(NumberingSeriesDTO numberingSeriesDTO, ServiceHeader serviceHeader);

        bool UpdateNumberingSeries(NumberingSeriesDTO numberingSeriesDTO, ServiceHeader serviceHeader);

        List<NumberingSeriesDTO> FindNumberingSeries(ServiceHeader serviceHeader);

        PageCollectionInfo<NumberingSeriesDTO> FindNumberingSeries(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// The FindNumberingSeries overloads differ only by parameter list: the header alone
        /// returns a full List, two ints return a page, a leading string adds a text filter, and a
        /// Guid returns one DTO.
        /// </summary>
        PageCollectionInfo<NumberingSeriesDTO> FindNumberingSeries(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        NumberingSeriesDTO FindNumberingSeries(Guid numberingSeriesId, ServiceHeader serviceHeader);

        PageCollectionInfo<NumberingSeriesEntryDTO> FindNumberingSeriesEntries(Guid numberingSeriesId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        NumberingSeriesEntryDTO FindNumberingSeriesEntry(Guid numberingSeriesEntryId, ServiceHeader serviceHeader);

        /// <summary>
        /// The series id is a nullable Guid here, unlike every other series id parameter in this
        /// interface, and a reference string travels with the allocation request.
        /// </summary>
        NumberingSeriesEntryDTO AllocateNumberingSeriesEntry(Guid? numberingSeriesId, string reference, ServiceHeader serviceHeader);
    }
}
