/*
 * Stores a batch of text alerts. Each incoming DTO becomes a new TextAlert with an embedded
 * TextMessage, gets a fresh identity and is added through the repository. All of this happens
 * inside one writable DbContext scope that is saved once after the loop, and the call returns true
 * only when that single save reports more than zero changes.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.MessagingModule;
using Domain.MainBoundedContext.MessagingModule.Aggregates.TextAlertAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    public class TextAlertAppService : ITextAlertAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<TextAlert> _textAlertRepository;

        public TextAlertAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<TextAlert> textAlertRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (textAlertRepository == null)
                throw new ArgumentNullException("textAlertRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _textAlertRepository = textAlertRepository;
        }

        #region ITextAlertAppService Members

        public bool AddNewTextAlerts(List<TextAlertDTO> textAlertDTOs, ServiceHeader serviceHeader)
        {
            // A null or empty list returns false at once, before any scope is opened.
            if (textAlertDTOs == null || textAlertDTOs.Count == 0)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                foreach (var textAlertDTO in textAlertDTOs)
                {
                    // Two TextMessage constructor arguments are fixed, null and 0, instead of
                    // coming from the DTO; every other message field is taken from the DTO in
                    // order.
                    var textAlert = new TextAlert
                    {
                        CustomerId = textAlertDTO.CustomerId,
                        BranchId = textAlertDTO.BranchId,
                        MessageCategory = textAlertDTO.MessageCategory,
                        TextMessage = new TextMessage(textAlertDTO.TextMessageRecipient, textAlertDTO.TextMessageBody, textAlertDTO.TextMessageDLRStatus, null, textAlertDTO.TextMessageOrigin,
                            textAlertDTO.TextMessageCatalyst, textAlertDTO.TextMessagePriority, 0, textAlertDTO.TextMessageSecurityCritical, textAlertDTO.TextMessageCategory)
                    };

                    // The identity is set before Add, so each alert enters the repository already
                    // keyed.
                    textAlert.GenerateNewIdentity();

                    _textAlertRepository.Add(textAlert, serviceHeader);
                }

                return scope.SaveChanges(serviceHeader) > 0;
            }
        }

        #endregion
    }
}
