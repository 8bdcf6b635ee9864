/*
 * Declares the WCF contract for an insurance integration: registering and updating a client,
 * listing products, buying, cancelling and paying for policies, raising claims and claim
 * callbacks, and listing active policies by msisdn. Every operation takes a ServiceHeader last,
 * and each method name is distinct, so none needs an explicit operation Name.
 */
using System.Collections.Generic;
using System.ServiceModel;

using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO.BancassuranceModule;

namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    [ServiceContract]
    public interface IAspinInsuranceAppService
    {
        [OperationContract]
        InsuranceClientAPIDTO RegisterCustomer(InsuranceClientDTO insuranceClientDTO, ServiceHeader serviceHeader);

        [OperationContract]
        InsuranceClientAPIDTO UpdateCustomer(InsuranceClientDTO insuranceClientDTO, ServiceHeader serviceHeader);

        [OperationContract]
        List<InsurancePremiumAPIDTO> FindInsuranceProducts(ServiceHeader serviceHeader);

        /// <summary>
        /// The amount, channel, msisdn and product code all cross the contract as strings, so the
        /// contract itself enforces no numeric format on amountIncents.
        /// </summary>
        [OperationContract]
        InsurancePolicyAPIDTO PurchasePolicy(string amountIncents, string channel, string msisdn, string productCode, ServiceHeader serviceHeader);

        [OperationContract]
        bool CancelPolicy(string thirdPartyReference, ServiceHeader serviceHeader);

        [OperationContract]
        InsurancePaymentAPIDTO AddPolicyPayment(InsurancePaymentDTO insurancePaymentDTO, ServiceHeader serviceHeader);

        [OperationContract]
        InsuranceClaimCallbackAPIDTO InitiateClaimCallback(InsuranceClaimCallbackDTO insuranceClaimCallbackDTO, ServiceHeader serviceHeader);

        [OperationContract]
        InsuranceClaimAPIDTO InitiateClaim(InsuranceClaimDTO insuranceClaimDTO, ServiceHeader serviceHeader);

        [OperationContract]
        List<InsurancePolicyAPIDTO> FindActivePolicies(string msisdn, ServiceHeader serviceHeader);
    }
}
