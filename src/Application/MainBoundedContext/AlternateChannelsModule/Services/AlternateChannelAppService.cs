/*
 * Looks up one alternate channel by card number and card type and returns it as a DTO. The
 * constructor requires both a scope factory and a repository, and each lookup opens a read-only
 * database scope around the repository query.
 */
using System;
using System.Linq;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AlternateChannelsModule.Services
{
    public class AlternateChannelAppService : IAlternateChannelAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<AlternateChannel> _alternateChannelRepository;

        public AlternateChannelAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<AlternateChannel> alternateChannelRepository)
        {
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (alternateChannelRepository == null) throw new ArgumentNullException("alternateChannelRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _alternateChannelRepository = alternateChannelRepository;
        }

        /// <summary>
        /// Builds the card-number-and-type specification, takes the first matching channel and
        /// projects it, all inside the read-only scope so the query has run before the scope is
        /// disposed; no ordering is applied here, so with several matches whichever comes back
        /// first is used.
        /// </summary>
        public AlternateChannelDTO FindAlternateChannelByCardNumberAndCardType(string cardNumber, int cardType, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AlternateChannelSpecifications.AlternateChannelWithCardNumberAndType(cardNumber, cardType);

                return _alternateChannelRepository.AllMatching(specification, serviceHeader).FirstOrDefault().ProjectedAs<AlternateChannelDTO>();
            }
        }
    }
}
