/*
 * Plain entity for one chart-of-accounts entry: a numeric type, category and code, a name, a
 * depth, a lock flag and an optional parent id.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg
{
    public class ChartOfAccount : Entity
    {
        /// <summary>
        /// Nullable, so an entry may have no parent.
        /// </summary>
        public Guid? ParentId { get; set; }

        public int AccountType { get; set; }

        public int AccountCategory { get; set; }

        public int AccountCode { get; set; }

        public string AccountName { get; set; }

        public int Depth { get; set; }

        public bool IsLocked { get; set; }
    }
}
