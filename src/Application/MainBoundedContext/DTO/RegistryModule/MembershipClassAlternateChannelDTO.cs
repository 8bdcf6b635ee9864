/*
 * Describes an alternate channel setting for a membership class: channel type code, daily limit,
 * activation, auto-lock, charges and validity settings. It also holds values copied from the class
 * and its principal savings product, such as KYC bypass flags, product code and bill reference
 * number.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class MembershipClassAlternateChannelDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int AlternateChannelType { get; set; }

        public bool AutoLock { get; set; }

        public decimal DailyLimit { get; set; }

        public bool MembershipClassBypassIprsKYCValidation { get; set; }

        public bool MembershipClassBypassMpesaKYCValidation { get; set; }

        public string MembershipClassPrincipalSavingsProductBillReferenceNumber { get; set; }

        public int MembershipClassPrincipalSavingsProductCode { get; set; }

        /// <summary>
        /// Nullable, while MembershipClassPrincipalSavingsProductChartOfAccountId is a plain Guid
        /// that reads Guid.Empty when unset.
        /// </summary>
        public Guid? MembershipClassPrincipalSavingsProductId { get; set; }

        public bool MembershipClassPrincipalSavingsProductPermitMultipleCustomerAccounts { get; set; }

        public bool RequireActivation { get; set; }

        public Guid MembershipClassPrincipalSavingsProductChartOfAccountId { get; set; }

        /// <summary>
        /// Read-only alias that returns MembershipClassPrincipalSavingsProductChartOfAccountId; it
        /// has no setter, so it cannot be assigned separately and always mirrors that property.
        /// </summary>
        public Guid SavingsProductChartOfAccountId
        {
            get { return MembershipClassPrincipalSavingsProductChartOfAccountId; }
        }

        public int ValidityPeriod { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public Guid MembershipClassId { get; set; }

        public bool EffectCharges { get; set; }
    }
}
