/*
 * Declares saving and reading the list of message type indicators that belongs to one alternate
 * channel type, with a separate cached read.
 */
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AlternateChannelsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AlternateChannelsModule.Services
{
    public interface IAlternateChannelMessageTypeIndicatorAppService
    {
        /// <summary>
        /// Takes the whole collection for the given channel type in one call and reports success as
        /// a bool.
        /// </summary>
        bool UpdateAlternateChannelMessageTypeIndicatorCollection(int alternateChannelType, List<AlternateChannelMessageTypeIndicatorDTO> alternateChannelMessageTypeIndicatorCollection, ServiceHeader serviceHeader);

        List<AlternateChannelMessageTypeIndicatorDTO> FindAlternateChannelMessageTypeIndicatorCollection(int alternateChannelType, ServiceHeader serviceHeader);

        List<AlternateChannelMessageTypeIndicatorDTO> FindCachedAlternateChannelMessageTypeIndicatorCollection(int alternateChannelType, ServiceHeader serviceHeader);
    }
}
