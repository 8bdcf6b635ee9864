/*
 * Builds a new alternate channel for a customer account from its type, card number, validity
 * dates, daily limit and remarks, then gives it a new identity.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelAgg
{
    public static class AlternateChannelFactory
    {
        public static AlternateChannel CreateAlternateChannel(Guid customerAccountId, int type, string cardNumber, DateTime validFrom, DateTime expires, decimal dailyLimit, string remarks)
        {
            // The override flag, record status and lock start false or zero.
            var alternateChannel = new AlternateChannel
            {
                CustomerAccountId = customerAccountId,
                Type = type,
                CardNumber = cardNumber,
                ValidFrom = validFrom,
                Expires = expires,
                DailyLimit = dailyLimit,
                Remarks = remarks
            };

            alternateChannel.GenerateNewIdentity();

            return alternateChannel;
        }
    }
}
