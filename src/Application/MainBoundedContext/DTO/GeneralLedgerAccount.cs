/*
 * Holds one general ledger account: its Guid, its type, category and code as integers, its name,
 * and its balance as a decimal, with no base class.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO
{
    public class GeneralLedgerAccount
    {
        public Guid Id { get; set; }

        public int AccountType { get; set; }

        public int AccountCategory { get; set; }

        public int AccountCode { get; set; }

        public string AccountName { get; set; }

        public decimal Balance { get; set; }
    }
}
