/*
 * Maps a system ledger account code, held as an int, to one chart of account, with that account's
 * code and name copied alongside.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class SystemGeneralLedgerAccountMappingSummaryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int SystemGeneralLedgerAccountCode { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public int ChartOfAccountAccountCode { get; set; }

        public string ChartOfAccountAccountName { get; set; }
    }
}
