/*
 * Contract for cost distribution rules and the distributions belonging to each rule, keyed by the
 * rule's Guid. Rules can be added or updated alone or together with a list of CostDistributionDTO,
 * and the distributions can also be updated separately through UpdateCostDistributions. Lookups
 * come in plain and cached forms, and rule listing is available in full or paged, with an optional
 * text filter.
 */
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface ICostDistributionRuleAppService
    {
        CostDistributionRuleDTO AddNewCostDistributionRule(CostDistributionRuleDTO costDistributionRuleDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Add and update each have an overload that takes the rule's distributions alongside the
        /// rule. The add overload still returns the rule DTO, and the update overload returns a
        /// bool.
        /// </summary>
        CostDistributionRuleDTO AddNewCostDistributionRule(CostDistributionRuleDTO costDistributionRuleDTO, List<CostDistributionDTO> costDistributionDTOs, ServiceHeader serviceHeader);

        bool UpdateCostDistributionRule(CostDistributionRuleDTO costDistributionRuleDTO, ServiceHeader serviceHeader);

        bool UpdateCostDistributionRule(CostDistributionRuleDTO costDistributionRuleDTO, List<CostDistributionDTO> costDistributionDTOs, ServiceHeader serviceHeader);

        List<CostDistributionRuleDTO> FindCostDistributionRules(ServiceHeader serviceHeader);

        PageCollectionInfo<CostDistributionRuleDTO> FindCostDistributionRules(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<CostDistributionRuleDTO> FindCostDistributionRules(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        CostDistributionRuleDTO FindCostDistributionRule(Guid costDistributionRuleId, ServiceHeader serviceHeader);

        CostDistributionRuleDTO FindCachedCostDistributionRule(Guid costDistributionRuleId, ServiceHeader serviceHeader);

        List<CostDistributionDTO> FindCostDistributions(Guid costDistributionRuleId, ServiceHeader serviceHeader);

        List<CostDistributionDTO> FindCachedCostDistributions(Guid costDistributionRuleId, ServiceHeader serviceHeader);

        bool UpdateCostDistributions(Guid costDistributionRuleId, List<CostDistributionDTO> costDistributions, ServiceHeader serviceHeader);
    }
}
