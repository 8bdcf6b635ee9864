/*
 * Declares the operations on alternate channel configurations: finding them by id, by short type
 * or by text in pages, and maintaining their entries and per-channel entry overrides. It also
 * declares checks of whether a channel transaction is enabled and whether a daily limit holds,
 * plus filling channel descriptions into a list. Most members are asynchronous, and every member
 * takes a ServiceHeader.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AlternateChannelsModule.Services
{
    public interface IAlternateChannelConfigurationAppService
    {
        Task<AlternateChannelConfigurationDTO> FindAlternateChannelConfigurationAsync(Guid alternateChannelConfigurationId, ServiceHeader serviceHeader);

        /// <summary>
        /// Same lookup keyed by the short configuration type instead of the id; a synchronous form
        /// and a cached form of this type lookup follow.
        /// </summary>
        Task<AlternateChannelConfigurationDTO> FindAlternateChannelConfigurationAsync(short type, ServiceHeader serviceHeader);

        AlternateChannelConfigurationDTO FindAlternateChannelConfiguration(short type, ServiceHeader serviceHeader);

        AlternateChannelConfigurationDTO FindCachedAlternateChannelConfiguration(short type, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<AlternateChannelConfigurationDTO>> FindAlternateChannelConfigurations(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<List<AlternateChannelConfigurationEntryDTO>> FindAlternateChannelConfigurationEntriesAsync(Guid alternateChannelConfigurationId, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes only the entry id, with no target value, and reports success as a bool; the
        /// override toggle below has the same shape.
        /// </summary>
        Task<bool> ToggleAlternateChannelConfigurationEntryAsync(Guid alternateChannelConfigurationEntryId, ServiceHeader serviceHeader);

        Task<bool> ToggleAlternateChannelConfigurationEntryOverrideAsync(Guid alternateChannelConfigurationEntryOverrideId, ServiceHeader serviceHeader);

        Task<AlternateChannelConfigurationDTO> UpdateAlternateChannelConfigurationAsync(AlternateChannelConfigurationDTO alternateChannelConfigurationDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Unlike the overload above, which returns the updated configuration, this one takes the
        /// configuration together with a list of entries and returns only a success flag.
        /// </summary>
        Task<bool> UpdateAlternateChannelConfigurationAsync(AlternateChannelConfigurationDTO alternateChannelConfigurationDTO, List<AlternateChannelConfigurationEntryDTO> alternateChannelConfigurationEntryDTOs, ServiceHeader serviceHeader);

        Task<bool> UpdateAlternateChannelConfigurationEntriesAsync(Guid alternateChannelConfigurationId, List<AlternateChannelConfigurationEntryDTO> alternateChannelConfigurationEntryDTOs, ServiceHeader serviceHeader);

        Task<bool> UpdateAlternateChannelConfigurationEntryAsync(Guid alternateChannelConfigurationId, AlternateChannelConfigurationEntryDTO alternateChannelConfigurationEntryDTO, ServiceHeader serviceHeader);

        Task<bool> RemoveAlternateChannelConfigurationEntryAsync(Guid alternateChannelConfigurationEntryId, ServiceHeader serviceHeader);

        Task<AlternateChannelConfigurationEntryDTO> FindAlternateChannelConfigurationEntryAsync(short type, short transactionType, ServiceHeader serviceHeader);

        /// <summary>
        /// Overrides are keyed by alternate channel id, while the entries above are keyed by
        /// configuration id.
        /// </summary>
        Task<bool> UpdateAlternateChannelConfigurationEntryOverridesAsync(Guid alternateChannelId, List<AlternateChannelConfigurationEntryOverrideDTO> alternateChannelConfigurationEntryOverrideDTOs, ServiceHeader serviceHeader);

        Task<List<AlternateChannelConfigurationEntryOverrideDTO>> FindAlternateChannelConfigurationEntryOverridesAsync(Guid alternateChannelId, ServiceHeader serviceHeader);

        Task<AlternateChannelConfigurationEntryOverrideDTO> FindAlternateChannelConfigurationEntryOverrideAsync(short type, short transactionType, ServiceHeader serviceHeader);

        /// <summary>
        /// This overload picks the override by channel id and transaction type; the one above takes
        /// a short type in place of the channel id.
        /// </summary>
        Task<AlternateChannelConfigurationEntryOverrideDTO> FindAlternateChannelConfigurationEntryOverrideAsync(Guid alternateChannelId, short transactionType, ServiceHeader serviceHeader);

        Task<bool> IsAlternateChannelTransactionEnabledAsync(short alternateChannelType, string cardNumber, short transactionType, decimal transactionAmount, ServiceHeader serviceHeader);

        /// <summary>
        /// Synchronous, and given already-loaded channel and account DTOs rather than ids, together
        /// with an integer transaction code and the amount.
        /// </summary>
        bool IsAlternateChannelDailyLimitValid(AlternateChannelDTO alternateChannelDTO, CustomerAccountDTO customerAccountDTO, int transactionCode, decimal transactionAmount, ServiceHeader serviceHeader);

        void FetchAlternateChannelsDescription(List<AlternateChannelDTO> alternateChannelDTOs, ServiceHeader serviceHeader, bool useCache);
    }
}
