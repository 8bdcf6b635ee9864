/*
 * Declares a WCF contract whose operations each take a batch of DTOs of one kind, from customers
 * and loans to member files, expense payables and employees, and return nothing, so any effect is
 * seen only through side effects such as changes to the passed objects. ServiceHeader comes first
 * in every method because C# requires a params array to be the last parameter. WCF does not allow
 * two operations with the same name in one contract, which is why the overloads need distinct Name
 * values.
 */
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.DTO.MicroCreditModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.DTO.ThirdPartyModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System.ServiceModel;

namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    /// <summary>
    /// Every method shares one name and is told apart only by the DTO type of its params array; all but the first carry their own operation name.
    /// </summary>
    [ServiceContract]
    public interface IEdmsProxyService
    {
        #region Registry Module

        /// <summary>
        /// Keeps the default operation name, the method name itself, so no other overload may claim
        /// the bare name BuildEdmsUrl.
        /// </summary>
        [OperationContract]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params CustomerDTO[] customerDTOs);

        /// <summary>
        /// Over the wire params has no effect and remote clients send a plain array; in-process
        /// callers may pass zero or more loan cases, and a call with none still dispatches with an
        /// empty array.
        /// </summary>
        [OperationContract(Name = "BuildEdmsUrlForLoanCase")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params LoanCaseDTO[] loanCaseDTOs);

        [OperationContract(Name = "BuildEdmsUrlForLoanDisbursementQueue")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params LoanDisbursementQueueDTO[] loanDisbursementQueueDTOs);

        [OperationContract(Name = "BuildEdmsUrlForLoanDisbursementBatchEntry")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params LoanDisbursementBatchEntryDTO[] loanDisbursementBatchEntryDTOs);

        [OperationContract(Name = "BuildEdmsUrlForEnrollmentRequest")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params EnrollmentRequestDTO[] enrollmentRequestDTOs);

        [OperationContract(Name = "BuildEdmsUrlForCustomerAccount")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params CustomerAccountDTO[] customerAccountDTOs);

        [OperationContract(Name = "BuildEdmsUrlForMicroCreditGroup")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params MicroCreditGroupDTO[] microCreditGroupDTOs);

        [OperationContract(Name = "BuildEdmsUrlForMicroCreditGroupSummary")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params MicroCreditGroupSummaryDTO[] microCreditGroupSummaryDTOs);

        [OperationContract(Name = "BuildEdmsUrlForMicroCreditGroupMember")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params MicroCreditGroupMemberDTO[] microCreditGroupMemberDTOs);

        [OperationContract(Name = "BuildEdmsUrlForWithdrawalNotification")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params WithdrawalNotificationDTO[] withdrawalNotificationDTOs);

        [OperationContract(Name = "BuildEdmsUrlForWithdrawalSettlementBatchEntry")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params WithdrawalSettlementBatchEntryDTO[] withdrawalSettlementBatchEntryDTOs);

        [OperationContract(Name = "BuildEdmsUrlForAlternateChannel")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params AlternateChannelDTO[] alternateChannelDTOs);

        [OperationContract(Name = "BuildEdmsUrlForEmployer")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params EmployerDTO[] employerDTOs);

        #endregion

        #region SIVIN

        /// <summary>
        /// Member-file overloads for three different DTO types; each Name must stay unique across
        /// the whole contract, so a new overload needs a new name.
        /// </summary>
        [OperationContract(Name = "BuildEdmsUrlForCase360MemberFile")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params Case360MemberFileDTO[] case360MemberFileDTOs);

        [OperationContract(Name = "BuildEdmsUrlForEnVisionMemberFile")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params EnVisionMemberFileDTO[] enVisionMemberFileDTOs);

        [OperationContract(Name = "BuildEdmsUrlForAlfrescoMemberFile")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params AlfrescoMemberFileDTO[] alfrescoMemberFileDTOs);

        #endregion

        #region Front Office Module

        [OperationContract(Name = "BuildEdmsUrlForExpensePayable")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params ExpensePayableDTO[] expensePayableDTOs);
        #endregion

        #region Human Resources Module
        /// <summary>
        /// Reusing an existing Name here, or leaving it out, would clash with another operation
        /// when WCF builds the contract.
        /// </summary>
        [OperationContract(Name = "BuildEdmsUrlForEmployee")]
        void BuildEdmsUrl(ServiceHeader serviceHeader, params EmployeeDTO[] employeeDTOs);
        #endregion
    }
}
