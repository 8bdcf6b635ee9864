/*
 * Declares the WCF contract for Interswitch operations: generating a paycode, transferring to a
 * bank or to M-Pesa, listing wallet providers, and looking up a transaction's status by its
 * reference.
 */
using Application.MainBoundedContext.DTO.ThirdPartyModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System.Collections.Generic;
using System.ServiceModel;

namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    [ServiceContract]
    public interface IInterswitchAppService
    {
        [OperationContract]
        InterswitchPaycodeResponseDTO GenerateInterswitchPaycode(InterswitchPaycodeRequestDTO interswitchPaycodeRequestDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// The bank and M-Pesa transfers share one request DTO and one response DTO, so the
        /// destination kind is carried by the choice of method.
        /// </summary>
        [OperationContract]
        InterswitchTransactionResponseDTO InterswitchTransferToBank(InterswitchTransactionRequestDTO interswitchTransactionRequestDTO, ServiceHeader serviceHeader);

        [OperationContract]
        InterswitchTransactionResponseDTO InterswitchTransferToMpesa(InterswitchTransactionRequestDTO interswitchTransactionRequestDTO, ServiceHeader serviceHeader);

        [OperationContract]
        List<InterswitchProviderDTO> FindInterswitchWalletProviders(ServiceHeader serviceHeader);

        [OperationContract]
        InterswitchTransactionDTO FindInterswitchTransactionStatus(string transactionReference, ServiceHeader serviceHeader);
    }
}
