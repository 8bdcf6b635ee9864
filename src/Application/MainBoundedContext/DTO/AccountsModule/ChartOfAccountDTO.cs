/*
 * Describes one chart of account node with its type, category, code, name, depth and lock flag,
 * linked to its parent only by ParentId.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class ChartOfAccountDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Null for a node without a parent.
        /// </summary>
        public Guid? ParentId { get; set; }

        public int AccountType { get; set; }

        public int AccountCategory { get; set; }

        public int AccountCode { get; set; }

        public string AccountName { get; set; }

        public int Depth { get; set; }

        public bool IsLocked { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
