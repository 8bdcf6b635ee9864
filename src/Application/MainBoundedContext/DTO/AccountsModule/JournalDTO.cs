/*
 * Carries a journal header: optional parent and journal number ids, posting period, branch, total
 * value, descriptions, reference, module and transaction codes, optional value date, an integrity
 * hash string and a reversed flag.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class JournalDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// ParentId is nullable, so a journal may stand without a parent.
        /// </summary>
        public Guid? ParentId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public Guid BranchId { get; set; }

        public Guid? JournalNumberId { get; set; }

        public decimal TotalValue { get; set; }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        public int ModuleNavigationItemCode { get; set; }

        public int TransactionCode { get; set; }

        public DateTime? ValueDate { get; set; }

        public string IntegrityHash { get; set; }

        public bool IsReversed { get; set; }
    }
}
