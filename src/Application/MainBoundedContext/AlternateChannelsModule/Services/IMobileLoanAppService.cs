/*
 * Declares creating, updating and finding mobile loans, and computing credit scores for a
 * customer, either for one mobile loan or as a list.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AlternateChannelsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AlternateChannelsModule.Services
{
    public interface IMobileLoanAppService
    {
        MobileLoanDTO AddNewMobileLoan(MobileLoanDTO mobileLoanDTO, ServiceHeader serviceHeader);

        bool UpdateMobileLoan(MobileLoanDTO mobileLoanDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Four overloads: every mobile loan, those of one loan product, one page, or one page
        /// filtered by text.
        /// </summary>
        List<MobileLoanDTO> FindMobileLoans(ServiceHeader serviceHeader);

        List<MobileLoanDTO> FindMobileLoans(Guid loanProductId, ServiceHeader serviceHeader);

        PageCollectionInfo<MobileLoanDTO> FindMobileLoans(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<MobileLoanDTO> FindMobileLoans(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        MobileLoanDTO FindMobileLoan(Guid mobileLoanId, ServiceHeader serviceHeader);

        /// <summary>
        /// A loan can also be found by its integer code; only the code lookup has a cached form.
        /// </summary>
        MobileLoanDTO FindMobileLoan(int code, ServiceHeader serviceHeader);

        MobileLoanDTO FindCachedMobileLoan(int code, ServiceHeader serviceHeader);

        CreditScoreWrapper FindCreditScore(Guid customerId, Guid mobileLoanId, ServiceHeader serviceHeader);

        List<CreditScoreWrapper> FindCreditScores(Guid customerId, ServiceHeader serviceHeader);
    }
}
