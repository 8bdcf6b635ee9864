/*
 * Brings a customer's next-of-kin records and a partnership's member records into line with lists
 * sent by a caller, and updates one next-of-kin record. The two collection methods load the stored
 * list and use the DTO equality comparers to split stored and incoming items into items to add and
 * items to remove. They stage repository adds and removes inside one context scope and commit them
 * with a single SaveChanges. Each next-of-kin add, each removal of a found record and each update
 * of a found record also stages a history row whose remarks start with <Insert>, <Delete> or
 * <Update>. Partnership member changes write no history.
 */
using Dapper;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Application.MainBoundedContext.DTO.RegistryModule;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Domain.MainBoundedContext.RegistryModule.Aggregates.NextOfKinAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.NextOfKinHistoryAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PartnershipMemberAgg;
using LazyCache;
using Microsoft.VisualBasic;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    /// <summary>
    ///     Class CustomerAppService.
    /// </summary>
    public partial class CustomerAppService : ICustomerAppService
    {
        #region Members

        #region INextOfKinAppService Members

        /// <summary>
        /// Updates next of kin collection.
        /// </summary>
        /// <param name="customerId">Id of a customer.</param>
        /// <param name="nextOfKinCollection">Collection of next of kins.</param>
        /// <param name="serviceHeader">ServiceHeader instance.</param>
        /// <returns>A bool value.</returns>
        public bool UpdateNextOfKinCollection(Guid customerId, List<NextOfKinDTO> nextOfKinCollection,
            ServiceHeader serviceHeader)
        {
            // Stays false unless the scope reaches SaveChanges; an exception thrown inside the
            // scope leaves the method before the return.
            var result = false;
            // All repository adds and removes below go into this one scope and are committed
            // together by the SaveChanges call at its end.
            using (var scope = _dbContextScopeFactory.Create())
            {
                // The stored list decides the path. An empty or null list sends every incoming
                // item down the insert-only branch instead of the comparison below.
                var currentCollection = FindNextOfKinCollection(customerId, serviceHeader);
                if (currentCollection != null && currentCollection.Any())
                {
                    // Both lists are wrapped as lazy sequences. The Intersect and Except queries
                    // built from them run only when the foreach loops enumerate them.
                    var currentCollection1 =
                        (from c in currentCollection ?? new List<NextOfKinDTO>() select c).Select(c => c);
                    var nextOfKinCollection1 =
                        (from c in nextOfKinCollection ?? new List<NextOfKinDTO>() select c).Select(c => c);
                    // Intersect takes its items from the stored list, so it holds the stored
                    // copies that the comparer matches to an incoming item. For example, stored
                    // {A, B} and incoming {B, C} give {B}.
                    var collection = currentCollection1.Intersect(nextOfKinCollection1,
                        new NextOfKinDTOEqualityComparer());

                    // Incoming items with no stored match are new. In the example above this is
                    // {C}. Except also drops duplicates, so two incoming items the comparer treats
                    // as equal produce one insert.
                    var insertedItems = nextOfKinCollection1.Except(collection,
                        new NextOfKinDTOEqualityComparer());
                    // Stored items with no incoming match are removed. In the example this is {A}.
                    // Items in both lists are neither added nor changed here.
                    var deletedItems = currentCollection1.Except(collection,
                        new NextOfKinDTOEqualityComparer());
                    // Each new item becomes a live next-of-kin entity plus an <Insert> history
                    // row.
                    foreach (var nextOfKinDTO in insertedItems)
                    {
                        // The history row is written in the finally block, so it is staged even if
                        // building or adding the live entity throws. The exception still
                        // propagates afterwards and skips SaveChanges.
                        try
                        {
                            var address = new Address(
                                nextOfKinDTO.AddressAddressLine1,
                                nextOfKinDTO.AddressAddressLine2,
                                nextOfKinDTO.AddressStreet,
                                nextOfKinDTO.AddressPostalCode,
                                nextOfKinDTO.AddressCity,
                                nextOfKinDTO.AddressEmail,
                                nextOfKinDTO.AddressLandLine,
                                nextOfKinDTO.AddressMobileLine,
                                nextOfKinDTO.AddressInternet
                            );

                            // The factory takes integer codes, so each coded DTO field is cast to
                            // int. The four flag properties are not factory arguments and are
                            // copied just below.
                            var nextOfKin = NextOfKinFactory.CreateNextOfKin(customerId,
                                (int)nextOfKinDTO.Salutation, nextOfKinDTO.FirstName,
                                nextOfKinDTO.LastName, nextOfKinDTO.BirthDate,
                                (int)nextOfKinDTO.EducationLevel,
                                (int)nextOfKinDTO.IdentityCardType, nextOfKinDTO.IdentityCardNumber,
                                nextOfKinDTO.IdentityCardSerialNumber,
                                (int)nextOfKinDTO.Gender, (int)nextOfKinDTO.Relationship,
                                address, nextOfKinDTO.NominatedPercentage,
                                (int)nextOfKinDTO.VitalStatus, nextOfKinDTO.VitalStatusDate,
                                nextOfKinDTO.Remarks);

                            nextOfKin.IsNextOfKin = nextOfKinDTO.IsNextOfKin;
                            nextOfKin.IsNominee = nextOfKinDTO.IsNominee;
                            nextOfKin.IsBenevolentChild = nextOfKinDTO.IsBenevolentChild;
                            nextOfKin.IsBenevolentSpouse = nextOfKinDTO.IsBenevolentSpouse;

                            // Staged only. Nothing reaches the database until scope.SaveChanges.
                            _nextOfKinRepository.Add(nextOfKin, serviceHeader);
                        }
                        finally
                        {

                            // A new Address is built here because the one declared inside the try
                            // block is not in scope within finally.
                            var address1 = new Address(
                                nextOfKinDTO.AddressAddressLine1,
                                nextOfKinDTO.AddressAddressLine2,
                                nextOfKinDTO.AddressStreet,
                                nextOfKinDTO.AddressPostalCode,
                                nextOfKinDTO.AddressCity,
                                nextOfKinDTO.AddressEmail,
                                nextOfKinDTO.AddressLandLine,
                                nextOfKinDTO.AddressMobileLine,
                                nextOfKinDTO.AddressInternet
                            );

                            // The history row mirrors the DTO field for field. The only difference
                            // is the remarks, prefixed with <Insert>; a null Remarks gives just
                            // "<Insert>".
                            var nextOfKinHistory = NextOfKinHistoryFactory.CreateNextOfKinHistory(customerId,
                                (int)nextOfKinDTO.Salutation, nextOfKinDTO.FirstName,
                                nextOfKinDTO.LastName, nextOfKinDTO.BirthDate,
                                (int)nextOfKinDTO.EducationLevel,
                                (int)nextOfKinDTO.IdentityCardType, nextOfKinDTO.IdentityCardNumber,
                                nextOfKinDTO.IdentityCardSerialNumber,
                                (int)nextOfKinDTO.Gender, (int)nextOfKinDTO.Relationship,
                                address1, nextOfKinDTO.NominatedPercentage,
                                (int)nextOfKinDTO.VitalStatus, nextOfKinDTO.VitalStatusDate,
                                "<Insert>"+ nextOfKinDTO.Remarks, serviceHeader);

                            nextOfKinHistory.IsNextOfKin = nextOfKinDTO.IsNextOfKin;
                            nextOfKinHistory.IsNominee = nextOfKinDTO.IsNominee;
                            nextOfKinHistory.IsBenevolentChild = nextOfKinDTO.IsBenevolentChild;
                            nextOfKinHistory.IsBenevolentSpouse = nextOfKinDTO.IsBenevolentSpouse;

                            // Staged in the same scope, so the history row and the live entity are
                            // committed together.
                            _nextOfKinHistoryRepository.Add(nextOfKinHistory, serviceHeader);
                        }

                    }
                    // Each stored item missing from the incoming list is removed, with a <Delete>
                    // history row built from the stored DTO's values.
                    foreach (var nextOfKinDTO in deletedItems)
                    {
                        // The entity is reloaded by Id because the repository removes entities,
                        // not DTOs.
                        var nextOfKin = _nextOfKinRepository.Get(nextOfKinDTO.Id, serviceHeader);
                        // This if governs the whole try/finally. When no entity is found, nothing
                        // is removed and no <Delete> history row is written.
                        if (nextOfKin != null)
                            try
                            {
                                _nextOfKinRepository.Remove(nextOfKin, serviceHeader);
                            }
                            finally
                            {
                                // The history row uses the address fields of the stored DTO, so it
                                // records the values as they were before removal.
                                var address = new Address(
                                    nextOfKinDTO.AddressAddressLine1,
                                    nextOfKinDTO.AddressAddressLine2,
                                    nextOfKinDTO.AddressStreet,
                                    nextOfKinDTO.AddressPostalCode,
                                    nextOfKinDTO.AddressCity,
                                    nextOfKinDTO.AddressEmail,
                                    nextOfKinDTO.AddressLandLine,
                                    nextOfKinDTO.AddressMobileLine,
                                    nextOfKinDTO.AddressInternet
                                );

                                var nextOfKinHistory = NextOfKinHistoryFactory.CreateNextOfKinHistory(customerId,
                                    (int)nextOfKinDTO.Salutation, nextOfKinDTO.FirstName,
                                    nextOfKinDTO.LastName, nextOfKinDTO.BirthDate,
                                    (int)nextOfKinDTO.EducationLevel,
                                    (int)nextOfKinDTO.IdentityCardType, nextOfKinDTO.IdentityCardNumber,
                                    nextOfKinDTO.IdentityCardSerialNumber,
                                    (int)nextOfKinDTO.Gender, (int)nextOfKinDTO.Relationship,
                                    address, nextOfKinDTO.NominatedPercentage,
                                    (int)nextOfKinDTO.VitalStatus, nextOfKinDTO.VitalStatusDate,
                                    "<Delete>"+ nextOfKinDTO.Remarks, serviceHeader);

                                nextOfKinHistory.IsNextOfKin = nextOfKinDTO.IsNextOfKin;
                                nextOfKinHistory.IsNominee = nextOfKinDTO.IsNominee;
                                nextOfKinHistory.IsBenevolentChild = nextOfKinDTO.IsBenevolentChild;
                                nextOfKinHistory.IsBenevolentSpouse = nextOfKinDTO.IsBenevolentSpouse;

                                // Added after the Remove, so both are committed by the one
                                // SaveChanges.
                                _nextOfKinHistoryRepository.Add(nextOfKinHistory, serviceHeader);
                            }
                    }
                }
                else
                {
                    // The customer has no stored next of kin, so every incoming item is inserted
                    // with an <Insert> history row, as in the insert loop above.
                    foreach (var nextOfKinDTO in nextOfKinCollection)
                    {
                        // As above, the finally block stages the history row even if the live add
                        // throws.
                        try
                        {
                            var address = new Address(
                                nextOfKinDTO.AddressAddressLine1,
                                nextOfKinDTO.AddressAddressLine2,
                                nextOfKinDTO.AddressStreet,
                                nextOfKinDTO.AddressPostalCode,
                                nextOfKinDTO.AddressCity,
                                nextOfKinDTO.AddressEmail,
                                nextOfKinDTO.AddressLandLine,
                                nextOfKinDTO.AddressMobileLine,
                                nextOfKinDTO.AddressInternet
                            );

                            var nextOfKin = NextOfKinFactory.CreateNextOfKin(customerId,
                                (int)nextOfKinDTO.Salutation, nextOfKinDTO.FirstName,
                                nextOfKinDTO.LastName, nextOfKinDTO.BirthDate,
                                (int)nextOfKinDTO.EducationLevel,
                                (int)nextOfKinDTO.IdentityCardType, nextOfKinDTO.IdentityCardNumber,
                                nextOfKinDTO.IdentityCardSerialNumber,
                                (int)nextOfKinDTO.Gender, (int)nextOfKinDTO.Relationship,
                                address, nextOfKinDTO.NominatedPercentage,
                                (int)nextOfKinDTO.VitalStatus, nextOfKinDTO.VitalStatusDate,
                                nextOfKinDTO.Remarks);

                            nextOfKin.IsNextOfKin = nextOfKinDTO.IsNextOfKin;
                            nextOfKin.IsNominee = nextOfKinDTO.IsNominee;
                            nextOfKin.IsBenevolentChild = nextOfKinDTO.IsBenevolentChild;
                            nextOfKin.IsBenevolentSpouse = nextOfKinDTO.IsBenevolentSpouse;

                            // Staged in the shared scope, committed by SaveChanges below.
                            _nextOfKinRepository.Add(nextOfKin, serviceHeader);

                        }
                        finally
                        {
                            // A separate Address is built because the try block's local is not
                            // visible here.
                            var address1 = new Address(
                                nextOfKinDTO.AddressAddressLine1,
                                nextOfKinDTO.AddressAddressLine2,
                                nextOfKinDTO.AddressStreet,
                                nextOfKinDTO.AddressPostalCode,
                                nextOfKinDTO.AddressCity,
                                nextOfKinDTO.AddressEmail,
                                nextOfKinDTO.AddressLandLine,
                                nextOfKinDTO.AddressMobileLine,
                                nextOfKinDTO.AddressInternet
                            );

                            var nextOfKinHistory = NextOfKinHistoryFactory.CreateNextOfKinHistory(customerId,
                                (int)nextOfKinDTO.Salutation, nextOfKinDTO.FirstName,
                                nextOfKinDTO.LastName, nextOfKinDTO.BirthDate,
                                (int)nextOfKinDTO.EducationLevel,
                                (int)nextOfKinDTO.IdentityCardType, nextOfKinDTO.IdentityCardNumber,
                                nextOfKinDTO.IdentityCardSerialNumber,
                                (int)nextOfKinDTO.Gender, (int)nextOfKinDTO.Relationship,
                                address1, nextOfKinDTO.NominatedPercentage,
                                (int)nextOfKinDTO.VitalStatus, nextOfKinDTO.VitalStatusDate,
                                "<Insert>"+ nextOfKinDTO.Remarks, serviceHeader);
                            nextOfKinHistory.IsNextOfKin = nextOfKinDTO.IsNextOfKin;
                            nextOfKinHistory.IsNominee = nextOfKinDTO.IsNominee;
                            nextOfKinHistory.IsBenevolentChild = nextOfKinDTO.IsBenevolentChild;
                            nextOfKinHistory.IsBenevolentSpouse = nextOfKinDTO.IsBenevolentSpouse;
                            // The last step for this item. The live entity and its history row are
                            // both pending in the scope.
                            _nextOfKinHistoryRepository.Add(nextOfKinHistory, serviceHeader);

                        }
                    }
                }


                // Any non-negative SaveChanges return counts as success, so a return of 0 still
                // yields true.
                result = scope.SaveChanges(serviceHeader) >= 0;
            }
            // Reached only when SaveChanges ran. If a staged operation threw, the exception leaves
            // the method instead.
            return result;
        }

        /// <summary>
        /// Updates next of kin object.
        /// </summary>
        /// <param name="nextOfKinDTO">A next of kin object.</param>
        /// <param name="serviceHeader">ServiceHeader instance.</param>
        /// <returns>A bool value.</returns>
        public bool UpdateNextOfKin(NextOfKinDTO nextOfKinDTO, ServiceHeader serviceHeader)
        {
            // A null DTO or an empty Id gives false without touching the store or writing history.
            if (nextOfKinDTO == null || nextOfKinDTO.Id == Guid.Empty)
                return false;
            // Only nominees are checked against the 100% apportionment ceiling. Non-nominees skip
            // the check whatever their NominatedPercentage.
            if (nextOfKinDTO.IsNominee)
            {
                // The stored list is read before the write scope opens. If it is empty or null,
                // the incoming percentage alone is not checked.
                var currentCollection = FindNextOfKinCollection(nextOfKinDTO.CustomerId, serviceHeader);
                if (currentCollection != null && currentCollection.Any())
                {
                    // Sums the stored percentages of the other nominees. The record being updated
                    // is excluded by Id so its old value is replaced rather than counted twice.
                    var sumNominatedPercentage = (from x in currentCollection
                                                  where x.Id != nextOfKinDTO.Id && x.IsNominee
                                                  select x.NominatedPercentage)
                        .Sum();
                    // For example, other nominees hold 40 and 35, giving 75. An incoming 30 makes
                    // 105 and throws; an incoming 25 makes exactly 100 and passes. The throw
                    // happens before any change or history is staged.
                    if (nextOfKinDTO.NominatedPercentage + sumNominatedPercentage > 100)
                        throw new InvalidOperationException("Invalid apportionment - greater than 100%!");
                }
            }
            // The merge and its history row share this scope and are committed together.
            using (var scope = _dbContextScopeFactory.Create())
            {
                // The stored entity is the merge target. If it is missing, nothing is staged and
                // SaveChanges still runs.
                var nextOfKin = _nextOfKinRepository.Get(nextOfKinDTO.Id, serviceHeader);
                // The history row sits inside this branch, so an Id that is not found writes no
                // <Update> record.
                if (nextOfKin != null)
                {
                    try
                    {
                        // A fresh entity is built from the DTO and passed, with the stored one, to
                        // the repository's Merge.
                        var address = new Address(
                            nextOfKinDTO.AddressAddressLine1,
                            nextOfKinDTO.AddressAddressLine2,
                            nextOfKinDTO.AddressStreet,
                            nextOfKinDTO.AddressPostalCode,
                            nextOfKinDTO.AddressCity,
                            nextOfKinDTO.AddressEmail,
                            nextOfKinDTO.AddressLandLine,
                            nextOfKinDTO.AddressMobileLine,
                            nextOfKinDTO.AddressInternet
                            );

                        // The customer Id comes from the DTO itself, not from the stored entity.
                        var newNextOfKin = NextOfKinFactory.CreateNextOfKin(nextOfKinDTO.CustomerId,
                            (int)nextOfKinDTO.Salutation, nextOfKinDTO.FirstName,
                            nextOfKinDTO.LastName, nextOfKinDTO.BirthDate,
                            (int)nextOfKinDTO.EducationLevel,
                            (int)nextOfKinDTO.IdentityCardType, nextOfKinDTO.IdentityCardNumber,
                            nextOfKinDTO.IdentityCardSerialNumber,
                            (int)nextOfKinDTO.Gender, (int)nextOfKinDTO.Relationship,
                            address, nextOfKinDTO.NominatedPercentage,
                            (int)nextOfKinDTO.VitalStatus, nextOfKinDTO.VitalStatusDate,
                            nextOfKinDTO.Remarks);
                        // The flags are not factory arguments, so they are set on the new entity
                        // before the merge.
                        newNextOfKin.IsNextOfKin = nextOfKinDTO.IsNextOfKin;
                        newNextOfKin.IsNominee = nextOfKinDTO.IsNominee;
                        newNextOfKin.IsBenevolentChild = nextOfKinDTO.IsBenevolentChild;
                        newNextOfKin.IsBenevolentSpouse = nextOfKinDTO.IsBenevolentSpouse;
                        // The repository receives the stored entity first and the newly built one
                        // second.
                        _nextOfKinRepository.Merge(nextOfKin, newNextOfKin, serviceHeader);
                    }
                    finally
                    {

                        // Runs even if the merge throws, so an <Update> history row is staged
                        // either way. The try block's Address is not in scope here.
                        var address1 = new Address(
                            nextOfKinDTO.AddressAddressLine1,
                            nextOfKinDTO.AddressAddressLine2,
                            nextOfKinDTO.AddressStreet,
                            nextOfKinDTO.AddressPostalCode,
                            nextOfKinDTO.AddressCity,
                            nextOfKinDTO.AddressEmail,
                            nextOfKinDTO.AddressLandLine,
                            nextOfKinDTO.AddressMobileLine,
                            nextOfKinDTO.AddressInternet
                        );

                        // Same fields as the live entity, with remarks prefixed with <Update>.
                        var nextOfKinHistory = NextOfKinHistoryFactory.CreateNextOfKinHistory(nextOfKinDTO.CustomerId,
                            (int)nextOfKinDTO.Salutation, nextOfKinDTO.FirstName,
                            nextOfKinDTO.LastName, nextOfKinDTO.BirthDate,
                            (int)nextOfKinDTO.EducationLevel,
                            (int)nextOfKinDTO.IdentityCardType, nextOfKinDTO.IdentityCardNumber,
                            nextOfKinDTO.IdentityCardSerialNumber,
                            (int)nextOfKinDTO.Gender, (int)nextOfKinDTO.Relationship,
                            address1, nextOfKinDTO.NominatedPercentage,
                            (int)nextOfKinDTO.VitalStatus, nextOfKinDTO.VitalStatusDate,
                            "<Update>"+ nextOfKinDTO.Remarks, serviceHeader);
                        nextOfKinHistory.IsNextOfKin = nextOfKinDTO.IsNextOfKin;
                        nextOfKinHistory.IsNominee = nextOfKinDTO.IsNominee;
                        nextOfKinHistory.IsBenevolentChild = nextOfKinDTO.IsBenevolentChild;
                        nextOfKinHistory.IsBenevolentSpouse = nextOfKinDTO.IsBenevolentSpouse;
                        // Staged alongside the merge and committed by the SaveChanges below.
                        _nextOfKinHistoryRepository.Add(nextOfKinHistory, serviceHeader);

                    }
                }
                // True for any non-negative result, including when the Id was not found and
                // nothing was staged.
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }
        #endregion

        #region IPartnershipMemberAppService Members

        /// <summary>
        /// Updates partnership member collection.
        /// </summary>
        /// <param name="partnershipId">Id of a partnership.</param>
        /// <param name="partnershipMemberCollection">Collection of partnership member to update.</param>
        /// <param name="serviceHeader">ServiceHeader instance.</param>
        /// <returns>A bool value.</returns>
        public bool UpdatePartnershipMemberCollection(Guid partnershipId,
            List<PartnershipMemberDTO> partnershipMemberCollection, ServiceHeader serviceHeader)
        {
            // Stays false unless the scope reaches SaveChanges.
            var result = false;
            // Member adds and removes share this scope and are committed by one SaveChanges at its
            // end.
            using (var scope = _dbContextScopeFactory.Create())
            {
                // An empty or null stored list sends every incoming member to the insert-only
                // branch.
                var currentCollection = FindPartnershipMemberCollection(partnershipId, serviceHeader);
                // The same set comparison as the next-of-kin method, using
                // PartnershipMemberDTOEqualityComparer to decide what counts as the same member.
                if (currentCollection != null && currentCollection.Any())
                {
                    // Lazy sequences, evaluated when the loops below enumerate the Except results.
                    var currentCollection1 =
                        (from c in currentCollection ?? new List<PartnershipMemberDTO>() select c).Select(c => c);
                    var nextOfKinCollection1 =
                        (from c in partnershipMemberCollection ?? new List<PartnershipMemberDTO>() select c)
                        .Select(c => c);
                    // Holds the stored copies of members that appear in both lists. These are left
                    // untouched.
                    var collection = currentCollection1.Intersect(nextOfKinCollection1,
                        new PartnershipMemberDTOEqualityComparer());

                    // Incoming members with no stored match, with duplicates collapsed by Except.
                    var insertedItems = nextOfKinCollection1.Except(collection,
                        new PartnershipMemberDTOEqualityComparer());
                    // Stored members with no incoming match. These are removed with no history
                    // row.
                    var deletedItems = currentCollection1.Except(collection,
                        new PartnershipMemberDTOEqualityComparer());
                    // Unlike the next-of-kin path, members are added with no try/finally and no
                    // history record.
                    foreach (var item in insertedItems)
                    {
                        var address = new Address(
                                item.AddressAddressLine1,
                                item.AddressAddressLine2,
                                item.AddressStreet,
                                item.AddressPostalCode,
                                item.AddressCity,
                                item.AddressEmail,
                                item.AddressLandLine,
                                item.AddressMobileLine,
                                item.AddressInternet
                            );
                        // Salutation, Gender and the other coded fields go to this factory without
                        // int casts, and Signatory is passed through.
                        var partnershipMember = PartnershipMemberFactory.CreatePartnershipMember(partnershipId,
                              item.Salutation, item.FirstName,
                          item.LastName, item.Family, item.Clan, item.EthnicGroup, item.Nationality,
                          item.IdentityCardType, item.IdentityCardNumber, item.IdentityCardSerialNumber,
                          item.Gender, item.Relationship, address, item.Remarks, item.Signatory);

                        // Each new member gets four fresh sequential GUIDs as its passport,
                        // signature and two identity card image Ids, even when no image is
                        // supplied.
                        partnershipMember.PassportImageId = IdentityGenerator.NewSequentialGuid();
                        partnershipMember.SignatureImageId = IdentityGenerator.NewSequentialGuid();
                        partnershipMember.IdentityCardBackSideImageId = IdentityGenerator.NewSequentialGuid();
                        partnershipMember.IdentityCardFrontSideImageId = IdentityGenerator.NewSequentialGuid();

                        _partnershipMemberRepository.Add(partnershipMember, serviceHeader);
                    }
                    // Members no longer in the incoming list are reloaded by Id and removed. Ids
                    // that are not found are skipped silently.
                    foreach (var member in deletedItems)
                    {
                        var partnershipMember = _partnershipMemberRepository.Get(member.Id, serviceHeader);
                        if (partnershipMember != null) _partnershipMemberRepository.Remove(partnershipMember, serviceHeader);
                    }
                }
                else
                {
                    // No stored members exist, so every incoming member is inserted as in the loop
                    // above.
                    foreach (var item in partnershipMemberCollection)
                    {
                        var address = new Address(
                           item.AddressAddressLine1,
                           item.AddressAddressLine2,
                           item.AddressStreet,
                           item.AddressPostalCode,
                           item.AddressCity,
                           item.AddressEmail,
                           item.AddressLandLine,
                           item.AddressMobileLine,
                           item.AddressInternet
                       );
                        // Built the same way as in the comparison branch, so both paths produce
                        // members with the same field values.
                        var partnershipMember = PartnershipMemberFactory.CreatePartnershipMember(partnershipId, item.Salutation, item.FirstName,
                          item.LastName, item.Family, item.Clan, item.EthnicGroup, item.Nationality,
                          item.IdentityCardType, item.IdentityCardNumber, item.IdentityCardSerialNumber,
                          item.Gender, item.Relationship, address, item.Remarks, item.Signatory);

                        // Fresh image Ids here too, one per image slot, generated per member.
                        partnershipMember.PassportImageId = IdentityGenerator.NewSequentialGuid();
                        partnershipMember.SignatureImageId = IdentityGenerator.NewSequentialGuid();
                        partnershipMember.IdentityCardBackSideImageId = IdentityGenerator.NewSequentialGuid();
                        partnershipMember.IdentityCardFrontSideImageId = IdentityGenerator.NewSequentialGuid();

                        _partnershipMemberRepository.Add(partnershipMember, serviceHeader);
                    }
                }
                // True for any non-negative SaveChanges result, including 0.
                result = scope.SaveChanges(serviceHeader) >= 0;
            }
            // Returned outside the scope. An exception inside it skips this return.
            return result;
        }
        #endregion

        #endregion
    }
}
