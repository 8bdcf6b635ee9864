/*
 * Has no members; it is the element type of DailyPaymentInformation.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class CRBDailyPaymentInformationWrapper
    {

    }
}
