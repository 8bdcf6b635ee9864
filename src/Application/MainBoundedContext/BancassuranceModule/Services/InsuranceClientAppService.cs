/*
 * Creates, reads, updates and pages insurance client records, and records replies from a third
 * party against stored clients. Every method opens a database context scope from the factory: a
 * writable scope for changes, which are saved with SaveChanges on that scope, and a read-only
 * scope for queries. The repository does the querying and persistence inside whichever scope is
 * open. Add and update validate the DTO, reject duplicate identity, registration or customer
 * numbers, and rebuild the domain aggregate from the DTO's flat fields. After a successful save,
 * and after the scope is disposed, they notify the broker service with the affected client id.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.BancassuranceModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceClientAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Newtonsoft.Json;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.BancassuranceModule.Services
{
    // Business Application Service (to be hosted by a stateless service e.g. a ASP.NET Web Api)
    // NB: we can't use an a domain service here because of a DbXXXXContext is needed
    //     by the client repository and because of TransactionScope no datacontext should not be shared.
    public class InsuranceClientAppService : IInsuranceClientAppService
    {
        /// <summary>
        /// Source of the scopes that bracket every repository call here; Create gives a scope whose
        /// SaveChanges persists the changes, CreateReadOnly gives one used only for queries.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        /// <summary>
        /// Repository for the InsuranceClient aggregate, used for lookups, paging, raw SQL, adding
        /// and merging; it works inside whatever scope is currently open.
        /// </summary>
        private readonly IRepository<InsuranceClient> _insuranceClientRepository;
        /// <summary>
        /// Told about successful inserts and updates, with the affected client id, only after the
        /// scope's changes are saved.
        /// </summary>
        private readonly IBrokerService _brokerService;


        #region Constructor
        /// <summary>
        /// Takes all three collaborators by injection and stores them unchanged; the service holds
        /// no other state, so one instance can serve many calls.
        /// </summary>
        public InsuranceClientAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<InsuranceClient> insuranceClientRepository, IBrokerService brokerService)
        {
            // Each null dependency fails fast with an ArgumentNullException naming the parameter,
            // rather than failing later inside a database call.
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (insuranceClientRepository == null) throw new ArgumentNullException("insuranceClientRepository");
            if (brokerService == null) throw new ArgumentNullException("brokerService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _insuranceClientRepository = insuranceClientRepository;
            _brokerService = brokerService;
        }
        #endregion

        #region IInsuranceClientAppService Members

        /// <summary>
        /// Validates the DTO, runs the duplicate checks for its type and category, builds the
        /// aggregate, gives it the next serial number, saves it and returns the saved record
        /// projected back to a DTO.
        /// </summary>
        public async Task<InsuranceClientDTO> AddInsuranceClientAsync(InsuranceClientDTO insuranceClientDTO, ServiceHeader serviceHeader)
        {
            // A null DTO yields null without validating, opening a scope or notifying anyone.
            if (insuranceClientDTO == null) return null;

            // Guard
            insuranceClientDTO.ValidateAll();
            // ValidateAll fills HasErrors and ErrorMessages; all messages are joined with newlines
            // into one exception, so two failed rules produce a two-line message.
            if (insuranceClientDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine,
                                                                insuranceClientDTO.ErrorMessages));

            // Declared outside the scope so the result is still available for the broker call
            // after the scope has been disposed.
            InsuranceClientDTO projectedInsuranceClientDTO = null;
            // Take note of the ambient Db context
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // Add/update  Client ?
                InsuranceClient insuranceClient;
                // Type and Category are stored as ints on the DTO and compared against the enum
                // values cast to int; a Type matching neither Individual nor NonIndividual skips
                // both duplicate checks.
                if (insuranceClientDTO.Type == (int)InsuranceClientType.Individual)
                {
                    //Check to prevent customer duplicate
                    if (insuranceClientDTO.Category == (int)InsuranceClientCategory.Customer)
                    {

                        //Check for customer existence by identity card number
                        Specification<InsuranceClient> exp1 = InsuranceClientSpecifications.IndividualIdentityCardNumber(insuranceClientDTO.IndividualIdentityCardNumber);
                        // Any stored client with the same identity card number blocks the insert;
                        // clients that are not in the Customer category are not checked this way.
                        var clients = await _insuranceClientRepository.AllMatchingAsync(exp1, serviceHeader);
                        // Throwing here leaves the using block before SaveChanges, so nothing is
                        // written and the broker is not called.
                        if (clients.Count > 0) throw new ArgumentException("Client exists already");
                    }
                }
                else if (insuranceClientDTO.Type == (int)InsuranceClientType.NonIndividual)
                {
                    //Check to prevent customer duplicate
                    if (insuranceClientDTO.Category == (int)InsuranceClientCategory.Customer)
                    {
                        //Check for customer existence by non individual registration number
                        Specification<InsuranceClient> exp1 = InsuranceClientSpecifications.NonIndividualRegistrationNumber(insuranceClientDTO.NonIndividualRegistrationNumber);
                        // Same rule for organisations, keyed on the registration number instead of
                        // the identity card number.
                        var clients = await _insuranceClientRepository.AllMatchingAsync(exp1, serviceHeader);
                        // Like the individual case, this exits the scope unsaved.
                        if (clients.Count > 0) throw new ArgumentException("Client exists already");
                    }
                }

                //check customer existance
                if (insuranceClientDTO.Type == (int)InsuranceClientType.Individual
                        && insuranceClientDTO.CustomerId.HasValue
                        && insuranceClientDTO.CustomerId != Guid.Empty)
                {
                    // Runs only for individuals with a non-null, non-empty CustomerId, whatever
                    // their category, so a customer id can be linked to at most one client record.
                    Specification<InsuranceClient> exp1 = InsuranceClientSpecifications.CustomerId(insuranceClientDTO.CustomerId.Value);
                    var clients = await _insuranceClientRepository.AllMatchingAsync(exp1, serviceHeader);
                    // A match here also aborts before anything is saved.
                    if (clients.Count > 0) throw new ArgumentException("Customer exists already");
                }

                // The address value object is built from the DTO's Address fields, with null
                // passed for its last two arguments.
                var address = new Domain.MainBoundedContext.ValueObjects.Address(insuranceClientDTO.AddressAddressLine1,
                                                                                insuranceClientDTO.AddressAddressLine2,
                                                                                insuranceClientDTO.AddressStreet,
                                                                                insuranceClientDTO.AddressPostalCode,
                                                                                insuranceClientDTO.AddressCity,
                                                                                insuranceClientDTO.AddressEmail,
                                                                                insuranceClientDTO.AddressLandLine,
                                                                                insuranceClientDTO.AddressMobileLine,
                                                                                insuranceClientDTO.AddressInternet,
                                                                                null,
                                                                                null
                                                                                );

                // Every individual field is built even when the client is a NonIndividual; the
                // enum-like DTO fields are cast to int, so their values must fit the int ranges
                // the value object expects.
                var individual = new Domain.MainBoundedContext.ValueObjects.Individual((int)insuranceClientDTO.IndividualType,
                                                                                        (int)insuranceClientDTO.IndividualGender,
                                                                                        (int)insuranceClientDTO.IndividualSalutation,
                                                                                        insuranceClientDTO.IndividualFirstName,
                                                                                        insuranceClientDTO.IndividualLastName,
                                                                                        insuranceClientDTO.IndividualBirthDate,
                                                                                        (int)insuranceClientDTO.IndividualNationality,
                                                                                        (int)insuranceClientDTO.IndividualIdentityCardType,
                                                                                        insuranceClientDTO.IndividualIdentityCardNumber,
                                                                                        insuranceClientDTO.IndividualIdentityCardSerialNumber,
                                                                                        (int)insuranceClientDTO.IndividualMaritalStatus,
                                                                                        (int)insuranceClientDTO.IndividualEducationLevel,
                                                                                        insuranceClientDTO.IndividualEmploymentDesignation,
                                                                                        (int)insuranceClientDTO.IndividualEmploymentTermsOfService,
                                                                                        insuranceClientDTO.IndividualEmploymentDate,
                                                                                        (int)insuranceClientDTO.IndividualDisabilityType,
                                                                                        insuranceClientDTO.IndividualHudumaNumber,
                                                                                        (int)insuranceClientDTO.IndividualRetirementAge
                                                                                        );

                // Built regardless of Type as well; the factory receives both value objects and
                // decides what to keep from Type.
                var nonIndividual = new Domain.MainBoundedContext.ValueObjects.NonIndividual(insuranceClientDTO.NonIndividualDescription,
                                                                                                insuranceClientDTO.NonIndividualRegistrationNumber,
                                                                                                insuranceClientDTO.NonIndividualRegistrationSerialNumber,
                                                                                                insuranceClientDTO.NonIndividualDateEstablished,
                                                                                                insuranceClientDTO.NonIndividualMeetingFrequency,
                                                                                                insuranceClientDTO.NonIndividualMeetingDayOfWeek,
                                                                                                insuranceClientDTO.NonIndividualMeetingTime,
                                                                                                insuranceClientDTO.NonIndividualMeetingPlace
                                                                                                );
                // The factory assembles the aggregate from type, category, customer id, the three
                // value objects, the PIN and the registration date; the next line then sets
                // SerialNumber with one past the table's current maximum, found by raw SQL against
                // the table named from the configured prefix and the pluralized entity name: an
                // empty table gives ISNULL(NULL,0)+1 = 1 and a maximum of 41 gives 42, while
                // FirstOrDefault falls back to 0 if no row comes back.
                insuranceClient = InsuranceClientFactory.CreateInsuranceClient(insuranceClientDTO.Type, insuranceClientDTO.Category, insuranceClientDTO.CustomerId, individual, nonIndividual, address, insuranceClientDTO.PersonalIdentificationNumber, insuranceClientDTO.RegistrationDate);

                //Serialise
                insuranceClient.SerialNumber = _insuranceClientRepository.DatabaseSqlQuery<int>(string.Format("SELECT ISNULL(MAX(SerialNumber),0) + 1 AS Expr1 FROM {0}{1}", DefaultSettings.Instance.TablePrefix, _insuranceClientRepository.Pluralize()), serviceHeader).FirstOrDefault();
                // The lock state comes only from the DTO flag: Lock when IsLocked is true, UnLock
                // otherwise, so the stored record matches the request.
                if (insuranceClientDTO.IsLocked)
                {
                    insuranceClient.Lock();
                }
                else
                {
                    insuranceClient.UnLock();
                }
                // Add only registers the new aggregate with the repository; nothing is written
                // until the scope saves.
                _insuranceClientRepository.Add(insuranceClient, serviceHeader);
                // Any non-negative count from SaveChangesAsync, including zero, counts as success.
                var saveOk = (await dbContextScope.SaveChangesAsync(serviceHeader)) >= 0;
                // The DTO returned and sent to the broker is projected from the saved aggregate,
                // not echoed from the input, so it carries the serial number and id assigned here.
                projectedInsuranceClientDTO = saveOk ? insuranceClient.ProjectedAs<InsuranceClientDTO>() : null;


                // Can't be long living or automatically commmited
                insuranceClientDTO = null;

                // Commit and dispose
            }

            // Notify Broker of a change waiting a response
            if (projectedInsuranceClientDTO != null)
                _brokerService.ProcessInsurance(DMLCommand.Insert, MessageCategory.UseCaseInsuranceClient, serviceHeader,
                    new Guid[] { projectedInsuranceClientDTO.Id });

            // Null means the input DTO was null or the save was not judged successful; validation
            // and duplicate failures arrive as exceptions instead.
            return projectedInsuranceClientDTO;
        }

        /// <summary>
        /// Looks up one client by id in a read-only scope and projects it, or returns null.
        /// </summary>
        public async Task<InsuranceClientDTO> FindInsuranceClientAsync(Guid insuranceClientId, ServiceHeader serviceHeader)
        {
            // An empty Guid short-circuits to null without opening a scope or touching the
            // database.
            if (insuranceClientId == Guid.Empty) return null;
            // Take note of the ambient Db context (with no DB transaction) because we are not explicitly
            // doing any data modifications and don't need atomicity over multiple database calls
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // GetAsync may find nothing; that case is mapped to null instead of throwing.
                var insuranceClientAgg = await _insuranceClientRepository.GetAsync(insuranceClientId, serviceHeader);
                // Projection happens inside the using block, while the read-only scope is still
                // open.
                return insuranceClientAgg == null ? null : insuranceClientAgg.ProjectedAs<InsuranceClientDTO>();
            }
        }

        /// <summary>
        /// Loads every client and projects the whole set; there is no filtering or paging, so the
        /// cost grows with the table.
        /// </summary>
        public async Task<List<InsuranceClientDTO>> FindInsuranceClientsAsync(ServiceHeader serviceHeader)
        {
            // Take note of the ambient Db context (with no DB transaction) because we are not explicitly
            // doing any data modifications and don't need atomicity over multiple database calls
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The result is checked for both null and emptiness before projecting.
                var source = await _insuranceClientRepository.GetAllAsync(serviceHeader);
                // An empty table gives null rather than an empty list, so callers must check for
                // null before enumerating.
                return source != null && source.Any()
                                    ? source.ProjectedAsCollection<InsuranceClientDTO>()
                                    : null;
            }
        }

        /// <summary>
        /// Pages clients matching the full-text specification built from text, type and filter,
        /// ordered by SequentialId, and returns the projected page together with the total match
        /// count.
        /// </summary>
        public async Task<PageCollectionInfo<InsuranceClientDTO>> FindInsuranceClientsAsync(int type, string text, int insuranceClientFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            // Take note of the ambient Db context (with no DB transaction) because we are not explicitly
            // doing any data modifications and don't need atomicity over multiple database calls
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The text, type and filter values go straight into the specification, which
                // decides how each one narrows the match.
                var exp = InsuranceClientSpecifications.InsuranceClientFullText(text, type, insuranceClientFilter);
                // Sorting on SequentialId gives a stable order, so consecutive page indexes do not
                // repeat or skip rows between calls.
                var sortOrder = new List<string>() { "SequentialId" };
                // pageIndex and pageSize pass through unchanged; the true flag is passed alongside
                // the sort list as the repository expects.
                var source = await _insuranceClientRepository.AllMatchingPagedAsync(exp, pageIndex, pageSize, sortOrder, true, serviceHeader);
                // A null result from the repository becomes a null page, not an empty one.
                if (source == null) return null;
                var projected = source.PageCollection.ProjectedAsCollection<InsuranceClientDTO>();
                // ItemsCount is the repository's total for all matches, not just this page's size,
                // so callers can compute the page count from it.
                var totalRecords = source.ItemsCount;
                return new PageCollectionInfo<InsuranceClientDTO>() { PageCollection = projected, ItemsCount = totalRecords };
            }
        }

        /// <summary>
        /// Validates the DTO, loads the stored client by id, repeats the add-time duplicate checks
        /// while ignoring the client itself, builds a replacement aggregate and merges it over the
        /// stored one, then saves and notifies the broker on success.
        /// </summary>
        public async Task<bool> UpdateInsuranceClientAsync(InsuranceClientDTO insuranceClientDTO, ServiceHeader serviceHeader)
        {
            // Stays false when the DTO is null, when no client has the DTO's id, or when the save
            // count is negative.
            var status = false;
            // A null DTO returns false without validation or database access.
            if (insuranceClientDTO == null) return status;
            // Guard
            insuranceClientDTO.ValidateAll();
            // Same guard as on add: all validation messages are joined into a single
            // InvalidOperationException.
            if (insuranceClientDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine,
                                                                insuranceClientDTO.ErrorMessages));
            // Take note of the ambient Db context
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // Try to get  Client
                var insuranceClient = await _insuranceClientRepository.GetAsync(insuranceClientDTO.Id, serviceHeader);

                // An unknown id is not an error here: the method skips everything, leaves status
                // false and sends no broker message.
                if (insuranceClient != null)
                {
                    if (insuranceClientDTO.Type == (int)InsuranceClientType.Individual)
                    {
                        //Check to prevent customer duplicate
                        if (insuranceClientDTO.Category == (int)InsuranceClientCategory.Customer)
                        {

                            //Check for customer existence by identity card number
                            Specification<InsuranceClient> exp1 = InsuranceClientSpecifications.IndividualIdentityCardNumber(insuranceClientDTO.IndividualIdentityCardNumber);
                            var clients = await _insuranceClientRepository.AllMatchingAsync(exp1, serviceHeader);
                            // The record being edited is removed from the matches, so only other
                            // clients with the same card number block the update; if the query
                            // returns the edited client plus one other, Count is 1 and the update
                            // throws.
                            clients.Remove(insuranceClient);
                            // Throwing inside the using block leaves the scope unsaved, so the
                            // stored record is unchanged.
                            if (clients.Count > 0) throw new ArgumentException("Client exists already");
                        }
                    }
                    else if (insuranceClientDTO.Type == (int)InsuranceClientType.NonIndividual)
                    {
                        //Check to prevent customer duplicate
                        if (insuranceClientDTO.Category == (int)InsuranceClientCategory.Customer)
                        {
                            //Check for customer existence by non registration number
                            Specification<InsuranceClient> exp1 = InsuranceClientSpecifications.NonIndividualRegistrationNumber(insuranceClientDTO.NonIndividualRegistrationNumber);
                            var clients = await _insuranceClientRepository.AllMatchingAsync(exp1, serviceHeader);
                            // Same self-exclusion for organisations matched on registration
                            // number.
                            clients.Remove(insuranceClient);
                            if (clients.Count > 0) throw new ArgumentException("Client exists already");
                        }
                    }

                    //check customer existance
                    if (insuranceClientDTO.Type == (int)InsuranceClientType.Individual
                        && insuranceClientDTO.CustomerId.HasValue
                        && insuranceClientDTO.CustomerId != Guid.Empty)
                    {
                        Specification<InsuranceClient> exp1 = InsuranceClientSpecifications.CustomerId(insuranceClientDTO.CustomerId.Value);
                        var clients = await _insuranceClientRepository.AllMatchingAsync(exp1, serviceHeader);
                        // Removing the edited client means a person may keep their own customer id
                        // but not take one already linked to another client.
                        clients.Remove(insuranceClient);
                        if (clients.Count > 0) throw new ArgumentException("Customer exists already as client");
                    }

                    // The value objects are rebuilt from the DTO exactly as on add, so every field
                    // is overwritten from the request, including fields the caller left empty.
                    var address = new Domain.MainBoundedContext.ValueObjects.Address(insuranceClientDTO.AddressAddressLine1,
                                                                                    insuranceClientDTO.AddressAddressLine2,
                                                                                    insuranceClientDTO.AddressStreet,
                                                                                    insuranceClientDTO.AddressPostalCode,
                                                                                    insuranceClientDTO.AddressCity,
                                                                                    insuranceClientDTO.AddressEmail,
                                                                                    insuranceClientDTO.AddressLandLine,
                                                                                    insuranceClientDTO.AddressMobileLine,
                                                                                    insuranceClientDTO.AddressInternet,
                                                                                    null,
                                                                                    null);

                    // Individual details are rebuilt in full, with the same int casts as on add.
                    var individual = new Domain.MainBoundedContext.ValueObjects.Individual((int)insuranceClientDTO.IndividualType,
                                                                (int)insuranceClientDTO.IndividualGender,
                                                                (int)insuranceClientDTO.IndividualSalutation,
                                                                insuranceClientDTO.IndividualFirstName,
                                                                insuranceClientDTO.IndividualLastName,
                                                                insuranceClientDTO.IndividualBirthDate,
                                                                (int)insuranceClientDTO.IndividualNationality,
                                                                (int)insuranceClientDTO.IndividualIdentityCardType,
                                                                insuranceClientDTO.IndividualIdentityCardNumber,
                                                                insuranceClientDTO.IndividualIdentityCardSerialNumber,
                                                                (int)insuranceClientDTO.IndividualMaritalStatus,
                                                                (int)insuranceClientDTO.IndividualEducationLevel,
                                                                insuranceClientDTO.IndividualEmploymentDesignation,
                                                                (int)insuranceClientDTO.IndividualEmploymentTermsOfService,
                                                                insuranceClientDTO.IndividualEmploymentDate,
                                                                (int)insuranceClientDTO.IndividualDisabilityType,
                                                                insuranceClientDTO.IndividualHudumaNumber,
                                                                (int)insuranceClientDTO.IndividualRetirementAge
                                                                );

                    // NonIndividual details are rebuilt in full as well, regardless of Type.
                    var nonIndividual = new Domain.MainBoundedContext.ValueObjects.NonIndividual(insuranceClientDTO.NonIndividualDescription,
                                                                                                    insuranceClientDTO.NonIndividualRegistrationNumber,
                                                                                                    insuranceClientDTO.NonIndividualRegistrationSerialNumber,
                                                                                                    insuranceClientDTO.NonIndividualDateEstablished,
                                                                                                    insuranceClientDTO.NonIndividualMeetingFrequency,
                                                                                                    insuranceClientDTO.NonIndividualMeetingDayOfWeek,
                                                                                                    insuranceClientDTO.NonIndividualMeetingTime,
                                                                                                    insuranceClientDTO.NonIndividualMeetingPlace
                                                                                                    );

                    //TRICK: to update an entity, create a disconnected object graph and attach it
                    var updated = InsuranceClientFactory.CreateInsuranceClient(insuranceClientDTO.Type, insuranceClientDTO.Category, insuranceClientDTO.CustomerId, individual, nonIndividual, address, insuranceClientDTO.PersonalIdentificationNumber, insuranceClientDTO.RegistrationDate);
                    // The replacement graph comes from the factory, so the stored serial number is
                    // copied onto it; the merged record keeps its original serial instead of
                    // whatever the factory set.
                    updated.SerialNumber = insuranceClient.SerialNumber;
                    // Lock state follows the DTO flag, as on add.
                    if (insuranceClientDTO.IsLocked)
                    {
                        updated.Lock();
                    }
                    else
                    {
                        updated.UnLock();
                    }
                    // Merge receives the tracked record and the freshly built graph, and the save
                    // below persists the result within this same scope.
                    _insuranceClientRepository.Merge(insuranceClient, updated, serviceHeader);
                    var updatedCount = await dbContextScope.SaveChangesAsync(serviceHeader);
                    // As on add, any non-negative save count counts as success.
                    status = updatedCount >= 0;
                }
            }

            // Notify Broker of a change waiting a response
            if (status && insuranceClientDTO != null)
                _brokerService.ProcessInsurance(DMLCommand.Update, MessageCategory.UseCaseInsuranceClient, serviceHeader,
                    new Guid[] { insuranceClientDTO.Id });

            // True means the client existed and the save succeeded; duplicate or validation
            // failures surface as exceptions, not as false.
            return status;

        }

        /// <summary>
        /// Stores a third party's JSON reply against a client: on a clean parse it maps the reply's
        /// fields onto the aggregate, and if anything in that path throws it falls back to storing
        /// only the raw text and the notified flag.
        /// </summary>
        public async Task<bool> UpdateInsuranceClientThirdPartyResponseAsync(Guid insuranceClientId, string thirdPartyResponse, ServiceHeader serviceHeader)
        {
            // Stays false for a blank reply, a reply that deserializes to null, an unknown client,
            // or a save affecting no rows.
            bool result = false;

            // Null, empty or whitespace replies are ignored with no database access, so the client
            // stays unmarked.
            if (string.IsNullOrWhiteSpace(thirdPartyResponse))
            {
                return result;
            }

            try
            {
                // Malformed JSON throws here and is handled by the fallback branch below, which
                // still records the raw text.
                var insuranceClientAPIDTO = JsonConvert.DeserializeObject<InsuranceClientAPIDTO>(thirdPartyResponse);

                // A reply such as the JSON literal null deserializes to null; that path writes
                // nothing and returns false without reaching the fallback.
                if (insuranceClientAPIDTO != null)
                {
                    // Each branch opens its own writable scope, so the fallback starts fresh if
                    // this one fails partway.
                    using (var dbContextScope = _dbContextScopeFactory.Create())
                    {
                        //update
                        var insuranceClient = await _insuranceClientRepository.GetAsync(insuranceClientId, serviceHeader);

                        // The lookup uses the id argument, not any id inside the reply, so the
                        // reply cannot redirect the update to another client.
                        if (insuranceClient != null)
                        {
                            //update
                            insuranceClient.IsThirdPartyNotified = true;
                            // The raw reply is kept verbatim alongside the mapped fields, so the
                            // original text can be reread later.
                            insuranceClient.ThirdPartyResponse = thirdPartyResponse;
                            // The reply's guid, active, agent, payment and loyalty fields are
                            // copied one to one onto the aggregate.
                            insuranceClient.ThirdPartyReference = insuranceClientAPIDTO.guid;
                            insuranceClient.IsActive = insuranceClientAPIDTO.active;
                            insuranceClient.IsAgent = insuranceClientAPIDTO.agent;
                            insuranceClient.PaymentMethod = insuranceClientAPIDTO.payment_method;
                            insuranceClient.AcceptLoyalty = insuranceClientAPIDTO.accept_loyalty;
                            insuranceClient.AcceptAgentLoyalty = insuranceClientAPIDTO.accept_agent_loyalty;
                            insuranceClient.HasWallet = insuranceClientAPIDTO.has_wallet;
                            insuranceClient.ClaimHighRisk = insuranceClientAPIDTO.claim_high_risk;

                            // Here success needs a strictly positive count, unlike add and update,
                            // which accept zero; the synchronous SaveChanges is used.
                            var recordsAffected = dbContextScope.SaveChanges(serviceHeader);
                            // If the reply changes nothing that gets written, zero rows are
                            // affected and the method reports false.
                            result = recordsAffected > 0;
                        }
                    }
                }
            }
            catch
            {
                // Reached by any exception above, from deserialization or from the first scope's
                // load or save; the record is reloaded in a new scope.
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    //update
                    var insuranceClient = await _insuranceClientRepository.GetAsync(insuranceClientId, serviceHeader);

                    // An unknown client in this branch also leaves result false.
                    if (insuranceClient != null)
                    {
                        //update
                        insuranceClient.IsThirdPartyNotified = true;
                        // Only the notified flag and the raw reply are written here; the mapped
                        // fields keep their previous values.
                        insuranceClient.ThirdPartyResponse = thirdPartyResponse;

                        // As in the main branch, only a positive affected count sets the result
                        // true.
                        var recordsAffected = dbContextScope.SaveChanges(serviceHeader);
                        result = recordsAffected > 0;
                    }
                }

            }

            // Exceptions raised by the fallback branch itself are not caught and propagate to the
            // caller.
            return result;

        }

        /// <summary>
        /// Fetches up to pageSize clients matching the third-party-notifiable specification for the
        /// given daysCap, then projects them together with the total match count.
        /// </summary>
        public async Task<PageCollectionInfo<InsuranceClientDTO>> FindThirdPartyNotifiableInsuranceClientsAsync(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            // Take note of the ambient Db context (with no DB transaction) because we are not explicitly
            // doing any data modifications and don't need atomicity over multiple database calls
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // daysCap goes straight into the specification, which decides how it limits the
                // candidates.
                var exp = InsuranceClientSpecifications.ThirdPartyNotifiableQueries(daysCap);
                var sortOrder = new List<string>() { "SequentialId" };
                // No page index is passed, only a size, with SequentialId in the sort list and the
                // same true flag as the paged search.
                var source = await _insuranceClientRepository.AllMatchingRandomAsync(exp, pageSize, sortOrder, true, serviceHeader);
                // A null repository result becomes a null page, so callers must check it before
                // reading the collection.
                if (source == null) return null;
                var projected = source.PageCollection.ProjectedAsCollection<InsuranceClientDTO>();
                // ItemsCount reports all matching clients, which may exceed pageSize; comparing
                // the two tells callers whether more are still waiting to be sent.
                var totalRecords = source.ItemsCount;
                return new PageCollectionInfo<InsuranceClientDTO>() { PageCollection = projected, ItemsCount = totalRecords };
            }
        }



        #endregion
    }
}
