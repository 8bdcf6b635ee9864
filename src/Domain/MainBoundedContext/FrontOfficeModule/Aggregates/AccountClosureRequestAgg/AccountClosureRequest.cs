/*
 * Holds an account closure request's status byte and its optional settlement user and date.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.AccountClosureRequestAgg
{
    public class AccountClosureRequest : Entity
    {
        public byte Status { get; set; }

        public string SettledBy { get; set; }

        public DateTime? SettledDate { get; set; }
    }
}
