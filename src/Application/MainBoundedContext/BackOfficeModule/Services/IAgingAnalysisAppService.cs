/*
 * Declares arrears evaluation for a loan account and for a standing order as of a given date, and
 * building a standing order's recurring payments.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface IAgingAnalysisAppService
    {
        void EvaluateLoanArrearsPosition(CustomerAccountDTO customerAccountDTO, DateTime loanClassificationDate, ServiceHeader serviceHeader);

        /// <summary>
        /// Unlike the loan form, this one also takes an integer evaluation context as its last
        /// parameter.
        /// </summary>
        void EvaluateStandingOrderArrearsPosition(StandingOrderDTO standingOrderDTO, DateTime classificationDate, ServiceHeader serviceHeader, int arrearsEvaluationContext);

        List<StandingOrderRecurringPaymentDTO> BuildStandingOrderRecurringPayments(StandingOrderDTO standingOrderDTO, ServiceHeader serviceHeader);
    }
}
