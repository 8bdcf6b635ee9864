/*
 * Links a customer account to a mobile-to-bank terminal and adds a code, description, reference,
 * address and two alert choices. IsLocked can change only through Lock and UnLock, because its
 * setter is private.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankTerminalAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankCollectionAgg
{
    public class MobileToBankCollection : Entity
    {
        public Guid CustomerAccountId { get; set; }

        public Guid MobileToBankTerminalId { get; set; }

        public virtual MobileToBankTerminal MobileToBankTerminal { get; set; }

        /// <summary>
        /// The factory leaves Code at 0, so the code-based query finds a collection only after Code
        /// has been given a value.
        /// </summary>
        public int Code { get; set; }

        public string Description { get; set; }

        public string Reference { get; set; }

        public Address Address { get; set; }

        public bool ReceiveTextAlert { get; set; }

        public bool ReceiveEmailAlert { get; set; }

        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
