/*
 * Declares the contract for managing membership classes and the items attached to them: debit
 * types, a ProductCollectionInfo of products, and alternate channels. Every member is synchronous
 * and takes a ServiceHeader, and the attached items are read and updated by membershipClassId, so
 * callers work with the class and its parts through separate calls or through the combined add and
 * update overloads.
 */
namespace Application.MainBoundedContext.RegistryModule.Services
{
    using System.Collections.Generic;
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.AccountsModule;
    using Application.MainBoundedContext.DTO.RegistryModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;

    public interface IMembershipClassAppService
    {
        MembershipClassDTO AddNewMembershipClass(MembershipClassDTO membershipClassDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Overload that takes the class together with its products, debit types and alternate
        /// channels in one call and returns the added MembershipClassDTO.
        /// </summary>
        MembershipClassDTO AddNewMembershipClass(MembershipClassDTO membershipClassDTO, ProductCollectionInfo productCollectionInfo, List<DebitTypeDTO> debitTypeDTOs, List<MembershipClassAlternateChannelDTO> membershipClassAlternateChannelDTOs, ServiceHeader serviceHeader);

        bool UpdateMembershipClass(MembershipClassDTO membershipClassDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Has the same parameters as the combined add overload but reports the outcome as a bool
        /// instead of returning a DTO.
        /// </summary>
        bool UpdateMembershipClass(MembershipClassDTO membershipClassDTO, ProductCollectionInfo productCollectionInfo, List<DebitTypeDTO> debitTypeDTOs, List<MembershipClassAlternateChannelDTO> membershipClassAlternateChannelDTOs, ServiceHeader serviceHeader);

        List<MembershipClassDTO> FindMembershipClasses(ServiceHeader serviceHeader);

        PageCollectionInfo<MembershipClassDTO> FindMembershipClasses(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Adds a text filter to the paged overload; both take a page index and a page size.
        /// </summary>
        PageCollectionInfo<MembershipClassDTO> FindMembershipClasses(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        MembershipClassDTO FindMembershipClass(Guid membershipClassId, ServiceHeader serviceHeader);

        List<DebitTypeDTO> FindDebitTypes(Guid membershipClassId, ServiceHeader serviceHeader);

        /// <summary>
        /// Has the same parameters and return type as FindDebitTypes, so the two differ only by
        /// name in this contract.
        /// </summary>
        List<DebitTypeDTO> FindCachedDebitTypes(Guid membershipClassId, ServiceHeader serviceHeader);

        bool UpdateDebitTypes(Guid membershipClassId, List<DebitTypeDTO> debitTypeDTOs, ServiceHeader serviceHeader);

        /// <summary>
        /// useCache is optional and defaults to true, so callers that omit it pass true; it is the
        /// one parameter placed after serviceHeader.
        /// </summary>
        ProductCollectionInfo FindAttachedProducts(Guid membershipClassId, ServiceHeader serviceHeader, bool useCache = true);

        /// <summary>
        /// Returns ProductCollectionInfo, the same type that UpdateObligatoryProducts accepts under
        /// the name obligatoryProductsTuple.
        /// </summary>
        ProductCollectionInfo FindCachedObligatoryProducts(Guid membershipClassId, ServiceHeader serviceHeader);

        bool UpdateObligatoryProducts(Guid membershipClassId, ProductCollectionInfo obligatoryProductsTuple, ServiceHeader serviceHeader);

        List<MembershipClassAlternateChannelDTO> FindMembershipClassAlternateChannels(Guid membershipClassId, ServiceHeader serviceHeader);

        /// <summary>
        /// Shares its (Guid, int) parameters with the overload that returns a list of alternate
        /// channels; this one returns a single DTO.
        /// </summary>
        MembershipClassAlternateChannelDTO FindMembershipClassAlternateChannel(Guid membershipClassId, int alternateChannelType, ServiceHeader serviceHeader);

        List<MembershipClassAlternateChannelDTO> FindMembershipClassAlternateChannels(Guid membershipClassId, int alternateChannelType, ServiceHeader serviceHeader);

        bool UpdateMembershipClassAlternateChannels(Guid membershipClassId, List<MembershipClassAlternateChannelDTO> membershipClassAlternateChannels, ServiceHeader serviceHeader);

        MembershipClassAlternateChannelDTO AddMembershipClassAlternateChannel(MembershipClassAlternateChannelDTO membershipClassAlternateChannelDTO, ServiceHeader serviceHeader);

        bool UpdateMembershipClassAlternateChannel(MembershipClassAlternateChannelDTO membershipClassAlternateChannelDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Same name as the (Guid, int) overload, but keyed only by
        /// membershipClassAlternateChannelId rather than by membershipClassId and a channel type.
        /// </summary>
        MembershipClassAlternateChannelDTO FindMembershipClassAlternateChannel(Guid membershipClassAlternateChannelId, ServiceHeader serviceHeader);
    }
}
