/*
 * Serves as the read side of the customer application service, answering customer, partnership
 * member, corporation member and next-of-kin lookups. Nearly every finder follows the same steps:
 * open a read-only database context scope, build a specification (often with the text search mode
 * read from the service broker settings for the caller's service header), query a repository that
 * maps results to DTOs, then pass the customer results to the EDMS proxy so their URLs are filled
 * in before returning. Paged finders always order by SequentialId so page boundaries stay stable
 * between calls. The file-based finder first reads member numbers from an uploaded CSV and only
 * then queries the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

using Valrezo.EntityFramework.Interfaces;

using Kent.Boogaart.KBCsv;

using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Domain.MainBoundedContext.RegistryModule.Aggregates.NextOfKinAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CorporationMemberAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PartnershipMemberAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.NextOfKinHistoryAgg;

using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Crosscutting.Framework.Logging;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Configuration;

using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.HumanResourcesModule.Services;
using Application.MainBoundedContext.ThirdPartyModule.Services;
using Application.MainBoundedContext.DTO.RegistryModule;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public partial class CustomerAppService : ICustomerAppService
    {
        /// <summary>
        /// Runs a full-text customer search across all customers and returns one page ordered by
        /// SequentialId.
        /// </summary>
        public PageCollectionInfo<CustomerDTO> FindCustomers(string text,
                                                             Int32 customerFilter,
                                                             Int32 pageIndex,
                                                             Int32 pageSize,
                                                             ServiceHeader serviceHeader)
        {           
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The search mode comes from the broker settings resolved for this service header,
                // so the same text can match differently for callers whose settings differ.
                var criteria = CustomerSpecifications.CustomerFullText(text, customerFilter, this._serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode);

                // A fixed ordering column keeps paging deterministic; without it rows could shift
                // between pages on repeated calls.
                var orderingProperties = new List<string> { "SequentialId" };

                var customers = this._customerRepository.AllMatchingPaged<CustomerDTO>(criteria,
                                                                                       pageIndex, pageSize,
                                                                                       orderingProperties, true,
                                                                                       serviceHeader);

                // EDMS URLs are built while the read-only scope is still open, and only for the
                // customers on the returned page.
                this._edmsProxyService.BuildEdmsUrl(serviceHeader, customers.PageCollection.ExtendedToArray());

                return customers;
            }                
        }

        /// <summary>
        /// Reads a CSV from the configured upload directory, collects the second value of each data
        /// record as a member number, and returns a page of customers of the given type whose
        /// member numbers are in that set. The result is null when the directory setting or file
        /// name is blank, the path falls outside the upload directory, the file does not exist, or
        /// no usable records are found.
        /// </summary>
        public PageCollectionInfo<CustomerDTO> FindCustomersByFile(Int32 customerType,
                                                                   String fileName,
                                                                   Int32 pageIndex,
                                                                   Int32 pageSize,
                                                                   ServiceHeader serviceHeader)
        {
            // Stays null unless every guard below passes and at least one record is read.
            PageCollectionInfo<CustomerDTO> customers = null;

            var upload_directory = this._serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).FileUploadDirectory;          

            if (String.IsNullOrWhiteSpace(upload_directory) == false && String.IsNullOrWhiteSpace(fileName) == false)
            {
                // The upload directory is normalised to an absolute path so it can be compared
                // with the resolved file path.
                var uploadRoot = System.IO.Path.GetFullPath(upload_directory);

                if (uploadRoot.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) == false)
                    uploadRoot += System.IO.Path.DirectorySeparatorChar;

                // GetFullPath resolves segments such as ".." after combining, and if fileName is
                // rooted Path.Combine returns it unchanged, so the check that follows sees the
                // real target.
                var csvFilePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(upload_directory, fileName));

                if (csvFilePath.StartsWith(uploadRoot, StringComparison.OrdinalIgnoreCase) == true && System.IO.File.Exists(csvFilePath) == true)
                {
                    var entries = new List<BatchImportEntryWrapper>();

                    // The file is read completely and both readers are disposed before any
                    // database scope is opened.
                    using (var fileReader = new System.IO.StreamReader(csvFilePath))
                    {
                        using (var csvReader = new CsvReader(fileReader))
                        {
                            // Assume the first record is the header
                            var headers = csvReader.ReadHeaderRecord();

                            // Now start iterating over the data
                            while (csvReader.HasMoreRecords == true)
                            {
                                var dataRecord = csvReader.ReadDataRecord();

                                // Records with zero or one value, such as blank lines, are skipped
                                // without error.
                                if (dataRecord.Count > 1)
                                {
                                    if (dataRecord.Count == 3)
                                    {
                                        // The three values are stored in Column1, Column2 and
                                        // Column4 in that order; RecordNumber is the reader's
                                        // current count, so it can be quoted in errors.
                                        var entry = new BatchImportEntryWrapper
                                        {
                                            RecordNumber = csvReader.RecordNumber,
                                            Column1 = dataRecord[0],
                                            Column2 = dataRecord[1],
                                            Column4 = dataRecord[2],
                                        };

                                        entries.Add(entry);
                                    }
                                    else
                                    {
                                        // Any record with two values or more than three aborts the
                                        // whole import, so no query runs for a partly valid file;
                                        // for example a four-value record 5 produces a message
                                        // naming record 5 and 4 values.
                                        throw new InvalidOperationException(String.Format("Sorry, but record #{0} is invalid -> found {1} value(s) agains't the 3 expected!",
                                                                                           csvReader.RecordNumber, dataRecord.Count));
                                    }
                                }
                            }
                        }
                    }

                    // An empty entry list leaves the result null instead of running a query with
                    // no member numbers.
                    if (entries.Any() == true)
                    {
                        using (_dbContextScopeFactory.CreateReadOnly())
                        {
                            // The second CSV value of each record is passed as the member-number
                            // list for the chosen customer type.
                            var criteria = CustomerSpecifications.CustomersWithMemberNumbers(customerType,
                                                                                             entries.Select(x => x.Column2).ExtendedToArray());

                            var orderingProperties = new List<string> { "SequentialId" };

                            customers = this._customerRepository.AllMatchingPaged<CustomerDTO>(criteria,
                                                                                               pageIndex, pageSize,
                                                                                               orderingProperties, true,
                                                                                               serviceHeader);

                            // Only the page that was actually returned gets its EDMS URLs built.
                            this._edmsProxyService.BuildEdmsUrl(serviceHeader, customers.PageCollection.ExtendedToArray());
                        }
                    }
                }
            }

            return customers;
        }

        /// <summary>
        /// Same paged search as the full-text finder, but the specification also filters on the
        /// membership class's customer type.
        /// </summary>
        public PageCollectionInfo<CustomerDTO> FindCustomersByCustomerType(Int32 customerType,
                                                                          String text,
                                                                          Int32 customerFilter,
                                                                          Int32 pageIndex,
                                                                          Int32 pageSize,
                                                                          ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = CustomerSpecifications.CustomerWithMembershipClassCustomerType(customerType, text, customerFilter, this._serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode);

                var orderingProperties = new List<string> { "SequentialId" };

                var customers = this._customerRepository.AllMatchingPaged<CustomerDTO>(criteria,
                                                                                       pageIndex, pageSize,
                                                                                       orderingProperties, true,
                                                                                       serviceHeader);

                this._edmsProxyService.BuildEdmsUrl(serviceHeader, customers.PageCollection.ExtendedToArray());

                return customers;
            }
        }

        /// <summary>
        /// Asynchronous variant filtered by employer; the read-only scope stays open across the
        /// await and is disposed only after the page and its EDMS URLs are complete.
        /// </summary>
        public async Task<PageCollectionInfo<CustomerDTO>> FindCustomersByEmployerIdAsync(Guid employerId,
                                                                                          String text,
                                                                                          Int32 customerFilter,
                                                                                          Int32 pageIndex,
                                                                                          Int32 pageSize,
                                                                                          ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = CustomerSpecifications.CustomerWithEmployerId(employerId, text, customerFilter, this._serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode);

                var orderingProperties = new List<string> { "SequentialId" };

                // Uses the async repository call; BuildEdmsUrl runs after the await returns.
                var customers = await this._customerRepository.AllMatchingPagedAsync<CustomerDTO>(criteria,
                                                                                                  pageIndex, pageSize,
                                                                                                  orderingProperties, true,
                                                                                                  serviceHeader);

                this._edmsProxyService.BuildEdmsUrl(serviceHeader, customers.PageCollection.ExtendedToArray());

                return customers;
            }
        }

        /// <summary>
        /// Paged text search limited to customers with the given record status value.
        /// </summary>
        public PageCollectionInfo<CustomerDTO> FindCustomersByRecordStatus(Int32 recordStatus,
                                                                           String text,
                                                                           Int32 customerFilter,
                                                                           Int32 pageIndex,
                                                                           Int32 pageSize,
                                                                           ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = CustomerSpecifications.CustomerRecordStatus(recordStatus, text, customerFilter, this._serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode);

                var orderingProperties = new List<string> { "SequentialId" };

                var customers = this._customerRepository.AllMatchingPaged<CustomerDTO>(criteria,
                                                                                       pageIndex, pageSize,
                                                                                       orderingProperties, true,
                                                                                       serviceHeader);

                this._edmsProxyService.BuildEdmsUrl(serviceHeader, customers.PageCollection.ExtendedToArray());

                return customers;
            }
        }

        /// <summary>
        /// Paged text search limited to customers linked to the given duty station.
        /// </summary>
        public PageCollectionInfo<CustomerDTO> FindCustomers(Guid dutyStationId,
                                                             String text,
                                                             Int32 customerFilter,
                                                             Int32 pageIndex,
                                                             Int32 pageSize,
                                                             ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = CustomerSpecifications.CustomerWithDutyStationId(dutyStationId, text, customerFilter, this._serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode);

                var orderingProperties = new List<string> { "SequentialId" };

                var customers = this._customerRepository.AllMatchingPaged<CustomerDTO>(criteria,
                                                                                       pageIndex, pageSize,
                                                                                       orderingProperties, true,
                                                                                       serviceHeader);

                this._edmsProxyService.BuildEdmsUrl(serviceHeader, customers.PageCollection.ExtendedToArray());

                return customers;
            }
        }

        /// <summary>
        /// Finds customers eligible to act as recruiters: with an open policy any customer matching
        /// the text qualifies; otherwise only customers that are also employees are searched.
        /// </summary>
        public PageCollectionInfo<CustomerDTO> FindRecruiterCustomers(String text,
                                                                      Int32 customerFilter,
                                                                      Int32 pageIndex,
                                                                      Int32 pageSize,
                                                                      Boolean openRecruitmentPolicy,
                                                                      ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Open policy takes the same path as the unrestricted FindCustomers search.
                if (openRecruitmentPolicy == true)
                {
                    var criteria = CustomerSpecifications.CustomerFullText(text, customerFilter, this._serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode);

                    var orderingProperties = new List<string> { "SequentialId" };

                    var customers = this._customerRepository.AllMatchingPaged<CustomerDTO>(criteria,
                                                                                           pageIndex, pageSize,
                                                                                           orderingProperties, true,
                                                                                           serviceHeader);

                    this._edmsProxyService.BuildEdmsUrl(serviceHeader, customers.PageCollection.ExtendedToArray());

                    return customers;
                }
                else
                {
                    // Employee records supply the CustomerId values that restrict the search in
                    // the closed policy case.
                    var employees = this._employeeAppService.FindEmployeeIds(serviceHeader);

                    if (employees != null && employees.Any() == true)
                    {
                        // The text search is combined with the employees' customer ids, so a
                        // customer who is not an employee never appears even if the text matches.
                        var criteria = CustomerSpecifications.CustomersWithIds(text, customerFilter, this._serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode,
                                                                               employees.Select(x => x.CustomerId).ToArray());

                        var orderingProperties = new List<string> { "SequentialId" };

                        var customers = this._customerRepository.AllMatchingPaged<CustomerDTO>(criteria,
                                                                                               pageIndex, pageSize,
                                                                                               orderingProperties, true,
                                                                                               serviceHeader);

                        this._edmsProxyService.BuildEdmsUrl(serviceHeader, customers.PageCollection.ExtendedToArray());

                        return customers;
                    }

                    // With no employees the method returns null, not an empty page, so callers
                    // must check for null.
                    return null;
                }
            }
        }

        /// <summary>
        /// Loads one customer by id and builds its EDMS URL before returning it.
        /// </summary>
        public CustomerDTO FindCustomer(Guid customerId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var customer = this._customerRepository.Get<CustomerDTO>(customerId, serviceHeader);

                // The customer is wrapped in a one-element array because BuildEdmsUrl takes a
                // collection.
                this._edmsProxyService.BuildEdmsUrl(serviceHeader, new CustomerDTO[] { customer });

                return customer;
            }
        }

        /// <summary>
        /// Looks up a customer by serial number and returns it only when the match is unique.
        /// </summary>
        public CustomerDTO FindCustomer(Int32 serialNumber, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = CustomerSpecifications.CustomerSerialNumber(serialNumber);

                var customers = this._customerRepository.AllMatching<CustomerDTO>(criteria, serviceHeader);
                // A null list from the repository yields null without building any URLs.
                if (customers != null)
                {
                    this._edmsProxyService.BuildEdmsUrl(serviceHeader, customers.ExtendedToArray());

                    // Zero or several matches both return null; with two customers sharing a
                    // serial number the caller gets null even though URLs were built for both.
                    return customers.Count == 1 ? customers[0] : null;
                }

                return null;
            }
        }

        /// <summary>
        /// Same unique-match rule as the serial number lookup, applied to the member number.
        /// </summary>
        public CustomerDTO FindCustomerByMemberNumber(Int32 memberNumber, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = CustomerSpecifications.CustomerMemberNumber(memberNumber);

                var customers = this._customerRepository.AllMatching<CustomerDTO>(criteria, serviceHeader);
                if (customers != null)
                {
                    this._edmsProxyService.BuildEdmsUrl(serviceHeader, customers.ExtendedToArray());

                    // Returns the single match, or null when zero or more than one customer has
                    // this member number.
                    return customers.Count == 1 ? customers[0] : null;
                }

                return null;
            }
        }

        /// <summary>
        /// Loads a partnership member entity and projects it to its DTO, returning null for an
        /// empty id or a missing record.
        /// </summary>
        public PartnershipMemberDTO FindPartnershipMember(Guid partnershipMemberId, ServiceHeader serviceHeader)
        {
            // An empty Guid returns null at once without opening a database scope.
            if (partnershipMemberId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var partnershipMember = this._partnershipMemberRepository.Get(partnershipMemberId, serviceHeader);
                    if (partnershipMember != null)
                    {
                        // The entity is fetched first and projected afterwards, unlike the
                        // customer finders that ask the repository for DTOs directly.
                        return partnershipMember.ProjectedAs<PartnershipMemberDTO>();
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Mirrors the partnership member lookup for corporation members, with the same empty-id
        /// and not-found null results.
        /// </summary>
        public CorporationMemberDTO FindCorporationMember(Guid corporationMemberId, ServiceHeader serviceHeader)
        {
            if (corporationMemberId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var corporationMember = this._corporationMemberRepository.Get(corporationMemberId, serviceHeader);
                    if (corporationMember != null)
                    {
                        return corporationMember.ProjectedAs<CorporationMemberDTO>();
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns every customer whose email address matches, with EDMS URLs built for each.
        /// </summary>
        public List<CustomerDTO> FindCustomersByEmailAddress(String emailAddress, ServiceHeader serviceHeader)
        {
            // A null, empty or whitespace address returns null rather than an empty list, and no
            // query runs.
            if (String.IsNullOrWhiteSpace(emailAddress) == true)
            {
                return null;
            }
            else
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var criteria = CustomerSpecifications.CustomerEmailAddress(emailAddress);

                    var customers = this._customerRepository.AllMatching<CustomerDTO>(criteria, serviceHeader);

                    this._edmsProxyService.BuildEdmsUrl(serviceHeader, customers.ExtendedToArray());

                    return customers;
                }
            }
        }

        /// <summary>
        /// Returns every customer matching the mobile line, following the same blank-input and EDMS
        /// rules as the email lookup.
        /// </summary>
        public List<CustomerDTO> FindCustomersByMobileLine(String mobileLine, ServiceHeader serviceHeader)
        {
            if (String.IsNullOrWhiteSpace(mobileLine) == true)
            {
                return null;
            }
            else
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var criteria = CustomerSpecifications.CustomerMobileLine(mobileLine);

                    var customers = this._customerRepository.AllMatching<CustomerDTO>(criteria, serviceHeader);

                    this._edmsProxyService.BuildEdmsUrl(serviceHeader, customers.ExtendedToArray());

                    return customers;
                }
            }
        }

        /// <summary>
        /// Searches by identity card number using the configured text search mode; matchExtact is
        /// passed to the specification to choose between exact and looser matching.
        /// </summary>
        public List<CustomerDTO> FindCustomersByIdentityCardNumber(String identityCardNumber, bool matchExtact, ServiceHeader serviceHeader)
        {
            // Unlike the email and mobile lookups there is no blank-input guard, so an empty
            // number is handed straight to the specification.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = CustomerSpecifications.ActiveCustomerIndividualIdentityCardNumber(identityCardNumber, this._serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode, matchExtact);

                var customers = this._customerRepository.AllMatching<CustomerDTO>(criteria, serviceHeader);

                this._edmsProxyService.BuildEdmsUrl(serviceHeader, customers.ExtendedToArray());

                return customers;
            }
        }

        /// <summary>
        /// Returns the next-of-kin DTOs for one customer; no EDMS URLs are built for these records.
        /// </summary>
        public List<NextOfKinDTO> FindNextOfKinCollection(Guid customerId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = NextOfKinSpecifications.NextOfKinWithCustomerId(customerId);

                return this._nextOfKinRepository.AllMatching<NextOfKinDTO>(criteria, serviceHeader);
            }
        }

        /// <summary>
        /// Returns the next-of-kin history DTOs for one customer, read inside its own read-only
        /// scope like the other finders.
        /// </summary>
        public List<NextOfKinHistoryDTO> FindNextOfKinHistoryCollection(Guid customerId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = NextOfKinHistorySpecifications.NextOfKinHistoryWithCustomerId(customerId);

                return this._nextOfKinHistoryRepository.AllMatching<NextOfKinHistoryDTO>(criteria, serviceHeader);
            }
        }
    }
}
