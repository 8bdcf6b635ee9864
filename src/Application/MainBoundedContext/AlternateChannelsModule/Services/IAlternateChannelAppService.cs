/*
 * Contract for finding a single alternate channel, as a DTO, from a card number and an integer
 * card type.
 */
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AlternateChannelsModule.Services
{
    public interface IAlternateChannelAppService
    {
        AlternateChannelDTO FindAlternateChannelByCardNumberAndCardType(string cardNumber, int cardType, ServiceHeader serviceHeader);
    }
}
