/*
 * Carries one split of a levy, linked by LevyId, naming a chart of account with its code and name,
 * and a percentage.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class LevySplitDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LevyId { get; set; }

        public string Description { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public int ChartOfAccountAccountCode { get; set; }

        public string ChartOfAccountAccountName { get; set; }

        /// <summary>
        /// Nothing here checks the range of Percentage or that a levy's splits add up to any total.
        /// </summary>
        public double Percentage { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
