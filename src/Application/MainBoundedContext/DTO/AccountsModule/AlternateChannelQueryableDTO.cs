/*
 * Plain projection of an alternate channel, not derived from BindingModelBase, carrying an
 * IsLocked flag that AlternateChannelDTO does not have.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class AlternateChannelQueryableDTO
    {
        public Guid Id { get; set; }

        public Guid CustomerAccountId { get; set; }

        public int Type { get; set; }

        public string Description { get; set; }

        public decimal DailyLimit { get; set; }

        public bool IsLocked { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
