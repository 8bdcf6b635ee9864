using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class GeneralLegderAccountClosingBalance
    {

    }
}
