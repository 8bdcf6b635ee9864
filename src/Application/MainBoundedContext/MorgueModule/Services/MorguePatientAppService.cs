/*
 * Registers, edits and releases deceased patients held on morgue beds, and manages the services
 * and next of kin attached to each one. Every write opens a scope from _dbContextScopeFactory and
 * saves it. Bed updates, journal postings and text alerts are issued only after that save has
 * returned, and queries run inside read-only scopes. ReleaseMorguePatientAsync joins the parts
 * together: it checks the posting period, outstanding samples and the patient's balance against
 * tariffs computed from FindMorgueServicesAsync, then marks the record Removed, vacates the bed
 * and posts one journal per tariff. UpdateMorgueServicesAsync reconciles stored service links with
 * a requested list and texts the primary next of kin. UpdateNextOfKinsAsync replaces the whole
 * next-of-kin list.
 */
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.DTO.MorgueModule;
using Application.MainBoundedContext.MessagingModule.Services;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext;
using Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientAgg;
using Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientMorgueServiceAgg;
using Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientNextOfKinAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Messaging;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MorgueModule.Services
{
    /// <summary>
    /// Holds no data between calls other than the readonly collaborators injected below. Each
    /// method loads what it needs from the repositories inside its own scope.
    /// </summary>
    public class MorguePatientAppService : IMorguePatientAppService
    {
        /// <summary>
        /// Write methods call Create() and save the scope themselves; lookups call
        /// CreateReadOnly().
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<MorguePatient> _morguePatientRepository;
        /// <summary>
        /// Link rows between a patient and a morgue service, each carrying a Multiplier.
        /// UpdateMorgueServicesAsync reconciles them and FindMorgueServicesAsync reads them back.
        /// </summary>
        private readonly IRepository<MorguePatientMorgueService> _morguePatientMorgueServiceRepository;
        /// <summary>
        /// Next-of-kin rows for a patient. UpdateNextOfKinsAsync deletes and re-adds them as a set,
        /// and the primary ones are the recipients of service alerts.
        /// </summary>
        private readonly IRepository<MorguePatientNextOfKin> _morguePatientNextOfKinRepository;
        /// <summary>
        /// Called only after the patient row has been saved, so an exception during the save leaves
        /// bed status unchanged.
        /// </summary>
        private readonly IBedAppService _bedAppService;
        private readonly IMorguePatientSampleAppService _morguePatientSampleAppService;
        private readonly IMorgueServiceAppService _morgueServiceAppService;
        private readonly ICommissionAppService _commissionAppService;
        /// <summary>
        /// Supplies the cached current posting period that every release journal is booked against;
        /// a release is refused without one.
        /// </summary>
        private readonly IPostingPeriodAppService _postingPeriodAppService;
        private readonly ISqlCommandAppService _sqlCommandAppService;
        private readonly ITextAlertAppService _textAlertAppService;
        /// <summary>
        /// Builds the double entries for release journals and writes them in one bulk save.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        /// <summary>
        /// Caches morgue service lists per application domain and patient for
        /// FindCachedMorgueServicesAsync.
        /// </summary>
        private readonly IAppCache _appCache;

        public MorguePatientAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<MorguePatient> morguePatientRepository,
            IRepository<MorguePatientNextOfKin> morguePatientNextOfKinRepository,
            IRepository<MorguePatientMorgueService> morguePatientMorgueServiceRepository,
            IBedAppService bedAppService,
            IMorguePatientSampleAppService morguePatientSampleAppService,
            IMorgueServiceAppService morgueServiceAppService,
            ICommissionAppService commissionAppService,
            IPostingPeriodAppService postingPeriodAppService,
            ISqlCommandAppService sqlCommandAppService,
            IJournalEntryPostingService journalEntryPostingService,
            ITextAlertAppService textAlertAppService,
            IAppCache appCache)
        {
            // Each dependency is required; a null argument throws ArgumentNullException naming the
            // parameter, before any field is assigned.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (morguePatientRepository == null)
                throw new ArgumentNullException("morguePatientRepository");
            if (morguePatientMorgueServiceRepository == null)
                throw new ArgumentNullException("morguePatientMorgueServiceRepository");
            if (morguePatientNextOfKinRepository == null)
                throw new ArgumentNullException("morguePatientNextOfKinRepository");
            if (bedAppService == null)
                throw new ArgumentNullException("bedAppService");
            if (morguePatientSampleAppService == null)
                throw new ArgumentNullException("morguePatientSampleAppService");
            if (morgueServiceAppService == null)
                throw new ArgumentNullException("morgueServiceAppService");
            if (commissionAppService == null)
                throw new ArgumentNullException("commissionAppService");
            if (postingPeriodAppService == null)
                throw new ArgumentNullException("postingPeriodAppService");
            if (sqlCommandAppService == null)
                throw new ArgumentNullException("sqlCommandAppService");
            if (journalEntryPostingService == null)
                throw new ArgumentNullException("journalEntryPostingService");
            if (textAlertAppService == null)
                throw new ArgumentNullException("textAlertAppService");
            if (appCache == null)
                throw new ArgumentNullException("appCache");

            _dbContextScopeFactory = dbContextScopeFactory;
            _morguePatientRepository = morguePatientRepository;
            _morguePatientMorgueServiceRepository = morguePatientMorgueServiceRepository;
            _morguePatientNextOfKinRepository = morguePatientNextOfKinRepository;
            _bedAppService = bedAppService;
            _morguePatientSampleAppService = morguePatientSampleAppService;
            _morgueServiceAppService = morgueServiceAppService;
            _commissionAppService = commissionAppService;
            _postingPeriodAppService = postingPeriodAppService;
            _sqlCommandAppService = sqlCommandAppService;
            _journalEntryPostingService = journalEntryPostingService;
            _textAlertAppService = textAlertAppService;
            _appCache = appCache;
        }

        /// <summary>
        /// Validates the DTO, builds a new patient from its fields, gives it the next serial
        /// number, rejects an identity card number already on file, and saves. Only then does it
        /// mark the bed occupied and return the saved patient projected back to a DTO.
        /// </summary>
        public async Task<MorguePatientDTO> AddNewMorguePatientAsync(MorguePatientDTO morguePatientDTO, ServiceHeader serviceHeader)
        {
            // Validation runs on a binding model projected from the DTO. All error messages are
            // joined with newlines into one exception, so nothing is written when any field fails.
            var bindingModel = morguePatientDTO.ProjectedAs<MorguePatientBindingModel>();
            bindingModel.ValidateAll();
            if (bindingModel.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, bindingModel.ErrorMessages)); //the exception message is culture-aware!

            MorguePatientDTO newMorguePatientDTO;
            using (var scope = _dbContextScopeFactory.Create())
            {
                // The patient address keeps the DTO's lines, street, postal code and city. The
                // four contact fields (email, land line, mobile line and internet, in the order
                // the next-of-kin address uses) are filled with "N/A", and both nullable doubles
                // are left null.
                var liveAddress = new Address(morguePatientDTO.AddressAddressLine1, morguePatientDTO.AddressAddressLine2, morguePatientDTO.AddressStreet, morguePatientDTO.AddressPostalCode,
                                            morguePatientDTO.AddressCity, "N/A", "N/A", "N/A", "N/A", default(double?), default(double?));
                // Enum-typed DTO fields are cast to int because Individual takes their numeric
                // values.
                var individual = new Individual((int)morguePatientDTO.IndividualType, (int)morguePatientDTO.IndividualGender, (int)morguePatientDTO.IndividualSalutation,
                                                morguePatientDTO.IndividualFirstName, morguePatientDTO.IndividualLastName, morguePatientDTO.IndividualBirthDate, (int)morguePatientDTO.IndividualNationality,
                                                (int)morguePatientDTO.IndividualIdentityCardType, morguePatientDTO.IndividualIdentityCardNumber, morguePatientDTO.IndividualIdentityCardSerialNumber,
                                                (int)morguePatientDTO.IndividualMaritalStatus, (int)morguePatientDTO.IndividualEducationLevel, morguePatientDTO.IndividualEmploymentDesignation,
                                                (int)morguePatientDTO.IndividualEmploymentTermsOfService, morguePatientDTO.IndividualEmploymentDate, (int)morguePatientDTO.IndividualDisabilityType,
                                                morguePatientDTO.IndividualHudumaNumber,(int)morguePatientDTO.IndividualRetirementAge);
                var newMorguePatient = MorguePatientFactory.CreateMorguePatient(
                    morguePatientDTO.BedId, 
                    individual,
                    liveAddress,
                    morguePatientDTO.AdditionalNotes, 
                    morguePatientDTO.PropertyNotes,
                    morguePatientDTO.DeathDate,
                    morguePatientDTO.RegistrationDate,
                    morguePatientDTO.DeathTime,
                    morguePatientDTO.RegistrationTime);
                // Takes the highest stored SerialNumber plus one from the prefixed MorguePatients
                // table, for example 1 on an empty table or 42 when the highest is 41. The number
                // is read before the duplicate check and the save.
                var serialNumber = await _morguePatientRepository.DatabaseSqlQueryAsync<int>(string.Format("SELECT ISNULL(MAX(SerialNumber),0) + 1 AS Expr1 FROM {0}MorguePatients", DefaultSettings.Instance.TablePrefix), serviceHeader);
                // If the query yields no row, FirstOrDefault leaves the serial number at 0.
                newMorguePatient.SerialNumber = serialNumber.FirstOrDefault();

                // A blank or whitespace identity card number skips the duplicate check, so any
                // number of patients may be saved without one.
                if (!string.IsNullOrWhiteSpace(newMorguePatient.Individual.IdentityCardNumber))
                {
                    var identityCardNumberSpecification = MorguePatientSpecifications.MorguePatientIndividualIdentityCardNumber(
                        newMorguePatient.Individual.IdentityCardNumber, true);
                    // Any stored patient matching the specification blocks the insert. The
                    // exception text joins the matched records' card numbers with commas.
                    var persistedPatientsI = await _morguePatientRepository.AllMatchingAsync(identityCardNumberSpecification, serviceHeader);
                    if (persistedPatientsI != null && persistedPatientsI.Any())
                    {
                        var errorBuilder = string.Format("Sorry, but Identity Card Number '{0}' has already been assigned to {1}!",
                            newMorguePatient.Individual.IdentityCardNumber,
                            string.Join(",", persistedPatientsI.Select(x =>
                            {
                                return x.Individual.IdentityCardNumber;
                            })));
                        throw new InvalidOperationException(errorBuilder);

                    }
                }

                // The add only becomes permanent on the SaveChangesAsync below; an exception
                // before it leaves the database unchanged.
                _morguePatientRepository.Add(newMorguePatient, serviceHeader);

                await scope.SaveChangesAsync(serviceHeader);
                newMorguePatientDTO = newMorguePatient.ProjectedAs<MorguePatientDTO>();
            }

            //update the bed mark it as occupied
            if (newMorguePatientDTO != null)
            {
                // Uses the bed id from the incoming DTO and runs after the scope is disposed. If
                // the save threw, this line is never reached.
                await _bedAppService.MarkBedOccupiedAsync(morguePatientDTO.BedId, serviceHeader);
            }

            return newMorguePatientDTO;
        }

        /// <summary>
        /// Rebuilds the patient from the DTO, merges it onto the stored record, and moves the
        /// patient between beds when the bed changed. Returns false when the patient is not found
        /// or the save wrote no rows.
        /// </summary>
        public async Task<bool> UpdateMorguePatientAsync(MorguePatientDTO morguePatientDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            var bindingModel = morguePatientDTO.ProjectedAs<MorguePatientBindingModel>();
            bindingModel.ValidateAll();
            if (bindingModel.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, bindingModel.ErrorMessages)); //the exception message is culture-aware!

            // Stays Guid.Empty when no stored patient is found. In that case result also stays
            // false, so no bed calls are made with it.
            var persistedBedId = Guid.Empty;
            using (var scope = _dbContextScopeFactory.Create())
            {
                var persisted = await _morguePatientRepository.GetAsync(morguePatientDTO.Id, serviceHeader);
                if (persisted != null)
                {
                    persistedBedId = persisted.BedId;
                    var liveAddress = new Address(morguePatientDTO.AddressAddressLine1, morguePatientDTO.AddressAddressLine2, morguePatientDTO.AddressStreet, morguePatientDTO.AddressPostalCode,
                                                morguePatientDTO.AddressCity, "N/A", "N/A", "N/A", "N/A", default(double?), default(double?));
                    var individual = new Individual((int)morguePatientDTO.IndividualType, (int)morguePatientDTO.IndividualGender, (int)morguePatientDTO.IndividualSalutation,
                                                    morguePatientDTO.IndividualFirstName, morguePatientDTO.IndividualLastName, morguePatientDTO.IndividualBirthDate, (int)morguePatientDTO.IndividualNationality,
                                                    (int)morguePatientDTO.IndividualIdentityCardType, morguePatientDTO.IndividualIdentityCardNumber, morguePatientDTO.IndividualIdentityCardSerialNumber,
                                                    (int)morguePatientDTO.IndividualMaritalStatus, (int)morguePatientDTO.IndividualEducationLevel, morguePatientDTO.IndividualEmploymentDesignation,
                                                    (int)morguePatientDTO.IndividualEmploymentTermsOfService, morguePatientDTO.IndividualEmploymentDate, (int)morguePatientDTO.IndividualDisabilityType,
                                                    morguePatientDTO.IndividualHudumaNumber, (int)morguePatientDTO.IndividualRetirementAge);
                    // The factory builds a complete new entity from the DTO. The fields the DTO
                    // does not carry are then copied over from the stored record before merging.
                    var modifiedMorguePatient = MorguePatientFactory.CreateMorguePatient(
                        morguePatientDTO.BedId,
                        individual,
                        liveAddress,
                        morguePatientDTO.AdditionalNotes, 
                        morguePatientDTO.PropertyNotes,
                        morguePatientDTO.DeathDate,
                        morguePatientDTO.RegistrationDate,
                        morguePatientDTO.DeathTime,
                        morguePatientDTO.RegistrationTime);
                    // Serial number, record status and release details come from the stored
                    // record, so the merge keeps them instead of whatever the freshly built entity
                    // holds.
                    modifiedMorguePatient.SerialNumber = persisted.SerialNumber;
                    modifiedMorguePatient.RecordStatus = persisted.RecordStatus;
                    modifiedMorguePatient.ReleasedBy = persisted.ReleasedBy;
                    modifiedMorguePatient.ReleasedDate = persisted.ReleasedDate;
                    // Lock state is taken from the DTO's IsLocked flag on every update, so a
                    // caller that leaves it false unlocks the record.
                    if (morguePatientDTO.IsLocked)
                        modifiedMorguePatient.Lock();
                    else
                        modifiedMorguePatient.UnLock();

                    if (!string.IsNullOrWhiteSpace(modifiedMorguePatient.Individual.IdentityCardNumber))
                    {
                        var identityCardNumberSpecification = MorguePatientSpecifications.MorguePatientIndividualIdentityCardNumber(
                            modifiedMorguePatient.Individual.IdentityCardNumber, true);
                        var persistedPatientsI = await _morguePatientRepository.AllMatchingAsync(identityCardNumberSpecification, serviceHeader);
                        if (persistedPatientsI != null)
                        {
                            // Any matching record that MorguePatientEqualityComparer does not
                            // treat as equal to the modified patient counts as a conflict.
                            // Matching only the patient itself passes.
                            var differences = persistedPatientsI.Except(new List<MorguePatient> {modifiedMorguePatient},
                                new MorguePatientEqualityComparer());
                            if (differences.Any())
                            {
                                var errorBuilder = string.Format("Sorry, but Identity Card Number '{0}' has already been assigned to {1}!",
                                    modifiedMorguePatient.Individual.IdentityCardNumber,
                                    string.Join(",", persistedPatientsI.Select(x =>
                                    {
                                        return x.Individual.IdentityCardNumber;
                                    })));
                                throw new InvalidOperationException(errorBuilder);
                            }
                        }
                    }

                    // Merge applies the modified values onto the tracked stored entity, which is
                    // what SaveChanges then writes.
                    _morguePatientRepository.Merge(persisted, modifiedMorguePatient, serviceHeader);

                    // An update that changes no column saves zero rows and returns false, which
                    // also skips the bed handling below.
                    result = scope.SaveChanges(serviceHeader) > 0;
                }
            }

            //update the bed mark it as occupied
            if (result)
                if (morguePatientDTO.BedId != persistedBedId)
                {
                    await _bedAppService.MarkBedOccupiedAsync(morguePatientDTO.BedId, serviceHeader);
                    await _bedAppService.MarkBedVacatedAsync(persistedBedId, serviceHeader);
                }

            return result;
        }

        /// <summary>
        /// Releases an active patient. It requires a current posting period, no outstanding samples
        /// and a balance covering all service tariffs. It then marks the record Removed, vacates
        /// the bed and posts one journal per tariff, and its result reflects the journal bulk save
        /// whenever journals were built.
        /// </summary>
        public async Task<bool> ReleaseMorguePatientAsync(MorguePatientDTO morguePatientDTO,
            Guid branchId, int moduleNavigationItemCode,
            ServiceHeader serviceHeader)
        {
            var result = false;
            // A null DTO returns false before any lookup.
            if (morguePatientDTO == null)
                return result;

            var currentPostingPeriod = _postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);
            // Without a current posting period no journal could be booked, so the release stops
            // here before touching the record.
            if (currentPostingPeriod == null)
                throw new InvalidOperationException("No active posting period found.");

            // Release is refused while the sample service reports samples taken for this patient.
            if (await _morguePatientSampleAppService.SamplesTakenAsync(morguePatientDTO.Id, serviceHeader))
                throw new InvalidOperationException("Samples for " + morguePatientDTO.FullName + " are yet to be returned.");

            //use FindReferenceEntityAvailableBalance to also check for manual account balances
            var availableBalance = FindMorguePatientAvailableBalance(morguePatientDTO, serviceHeader);

            // May be null, either for an empty patient id or when no links are found. That case
            // skips tariffs and the funds check, and no journals are posted.
            var morgueServices = await FindMorgueServicesAsync(morguePatientDTO.Id, serviceHeader); //the new list
            var tarriffs = new List<TariffWrapper>();
            if (morgueServices != null && morgueServices.Any())
            {
                tarriffs = _commissionAppService.ComputeTariffsByMorgueServices(morgueServices, 0M, serviceHeader, true);
                // The check is on the summed tariffs. For example, tariffs of 1500 and 2500 total
                // 4000, which against a balance of 3500 throws "Insufficient funds!" before
                // anything is written.
                var amountClasses = tarriffs.Sum(x => x.Amount);
                if (amountClasses > availableBalance)
                    throw new InvalidOperationException("Insufficient funds!");
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                var persisted = await _morguePatientRepository.GetAsync(morguePatientDTO.Id, serviceHeader);
                // Only a record whose status is Active can be released. A missing or already
                // Removed patient returns false without bed or journal work.
                if (persisted == null || persisted.RecordStatus != (byte)RecordStatusEnum.Active)
                    return result;

                persisted.RecordStatus = (byte)RecordStatusEnum.Removed;
                persisted.AdditionalNotes = morguePatientDTO.AdditionalNotes;
                persisted.PropertyNotes = morguePatientDTO.PropertyNotes;
                persisted.ReleasedBy = serviceHeader.ApplicationUserName;
                // Release time is the server's local clock, and the releasing user comes from the
                // service header.
                persisted.ReleasedDate = DateTime.Now;
                result = scope.SaveChanges(serviceHeader) > 0;
            }

            //now change the status of the bed
            if (result)
            {
                // Vacates the bed named in the incoming DTO, not the stored record's BedId.
                await _bedAppService.MarkBedVacatedAsync(morguePatientDTO.BedId, serviceHeader);
                var journals = new List<Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg.Journal>();
                if (tarriffs != null && tarriffs.Any())
                {
                    tarriffs.ForEach(tariff =>
                    {
                        // One journal per tariff, booked in the current posting period and the
                        // given branch for the tariff amount and description. The patient's full
                        // name fills both text fields and the transaction code is
                        // IncomeSourceCommissionReceivable.
                        var newJournal = Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg.JournalFactory.CreateJournal(null,
                                                            currentPostingPeriod.Id, branchId, null, tariff.Amount,
                                                            tariff.Description, morguePatientDTO.FullName, morguePatientDTO.FullName, moduleNavigationItemCode,
                            (int)SystemTransactionCode.IncomeSourceCommissionReceivable, null, serviceHeader);
                        // Pairs the tariff's CreditGLAccountId with the patient's bed room chart
                        // of account. The entry is tagged as a payment voucher referencing the
                        // morgue patient by id.
                        _journalEntryPostingService.PerformDoubleEntry(newJournal, tariff.CreditGLAccountId, morguePatientDTO.BedRoomChartOfAccountId,
                                                            (byte)ReferenceDocumentTypeEnum.PaymentVoucher,
                                                            (byte)ReferenceTypeValues.MorguePatient,
                                                            morguePatientDTO.Id,
                                                            morguePatientDTO.Id);
                        journals.Add(newJournal);
                    });
                    if (journals.Any())
                        _journalEntryPostingService.BulkSave(serviceHeader, cb =>
                        {
                            result = cb.RowCount > 0;
                        }, journals);
                }
            }

            return result;
        }

        public async Task<MorguePatientDTO> FindMorguePatientAsync(Guid morguePatientId, ServiceHeader serviceHeader)
        {
            MorguePatientDTO morguePatientDTO;
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Returns the projected DTO, or whatever the repository yields for an unknown id.
                morguePatientDTO = await _morguePatientRepository.GetAsync<MorguePatientDTO>(morguePatientId, serviceHeader);
            }
            return morguePatientDTO;
        }

        public decimal FindMorguePatientAvailableBalance(MorguePatientDTO morguePatientDTO, ServiceHeader serviceHeader)
        {
            // The balance is looked up for the patient as the reference entity against its bed
            // room chart of account, as of the current local time.
            return _sqlCommandAppService.FindReferenceEntityAvailableBalance(
                morguePatientDTO.Id, morguePatientDTO.BedRoomChartOfAccountId, DateTime.Now, serviceHeader);
        }

        public async Task<PageCollectionInfo<MorguePatientDTO>> FindMorguePatientsAsync(string text, int morguePatientFilter,
            int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Full-text matching on text plus the numeric filter, returned one page at a time
                // sorted on SequentialId.
                var fullTextSpecification = MorguePatientSpecifications.MorguePatientFullText(text, morguePatientFilter);
                var sortInfo = new List<string> { "SequentialId" };
                var pagedMorguePatients = await _morguePatientRepository.AllMatchingPagedAsync<MorguePatientDTO>(fullTextSpecification, pageIndex, pageSize, sortInfo, true, serviceHeader);
                return pagedMorguePatients;
            }
        }

        public async Task<List<MorgueServiceDTO>> FindMorgueServicesAsync(Guid morguePatientId, ServiceHeader serviceHeader)
        {
            // An empty patient id returns null without opening a scope.
            if (morguePatientId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var specification = MorguePatientMorgueServiceSpecifications.WithMorguePatientId(morguePatientId);
                    var morguePatientMorgueService = await _morguePatientMorgueServiceRepository.AllMatchingAsync(specification, serviceHeader);
                    // Each link row is projected to a DTO and its attached MorgueService is
                    // returned, so the list has one entry per link. A null repository result gives
                    // null.
                    return morguePatientMorgueService?.ProjectedAsCollection<MorguePatientMorgueServiceDTO>().Select(p => p.MorgueService).ToList();
                }
            }
            return null;
        }

        public async Task<List<MorgueServiceDTO>> FindCachedMorgueServicesAsync(Guid morguePatientId, ServiceHeader serviceHeader)
        {
            // The cache key combines the application domain name with the patient id in hyphenated
            // "D" format, so entries for different domains and patients never share a slot. On a
            // miss it falls back to FindMorgueServicesAsync.
            return await _appCache.GetOrAddAsync(string.Format("MorgueServicesByMorguePatientId_{0}_{1}", serviceHeader.ApplicationDomainName, morguePatientId.ToString("D")), async () =>
            {
                return await FindMorgueServicesAsync(morguePatientId, serviceHeader);
            });
        }

        /// <summary>
        /// Reconciles the patient's service links with the requested list, saves, and then sends a
        /// text alert to each primary next of kin naming the services added in this call.
        /// </summary>
        public async Task<bool> UpdateMorgueServicesAsync(Guid morguePatientId, List<MorgueServiceDTO> morgueServices,
            ServiceHeader serviceHeader)
        {
            bool result = false; var rowCount = 0;
            // A null or empty list returns false and leaves the stored links untouched, so this
            // method cannot clear every service.
            if (morgueServices != null && morgueServices.Any())
            {
                var serviceList = new List<string>();
                //some operations require less querying some lists are created twice to accomodate LINQ's specific requirements
                var morguePatientMorgueServicesCollection = new List<MorguePatientMorgueServiceDTO>();
                // Wraps each requested service as a link DTO carrying the patient id, service id
                // and multiplier, so it can be compared against the stored links.
                foreach (var service in morgueServices)
                {
                    var patientService = new MorguePatientMorgueServiceDTO
                    {
                        MorguePatientId = morguePatientId,
                        MorgueServiceId = service.Id,
                        Multiplier = service.Multiplier,
                        MorgueService = service
                    };
                    morguePatientMorgueServicesCollection.Add(patientService);
                }

                using (var scope = _dbContextScopeFactory.Create())
                {
                    var specification = MorguePatientMorgueServiceSpecifications.WithMorguePatientId(morguePatientId);
                    var persistedPatientMorgueServices = await _morguePatientMorgueServiceRepository.AllMatchingAsync(specification, serviceHeader);
                    // With no stored links, every requested service is added; otherwise the two
                    // sets are reconciled.
                    if (persistedPatientMorgueServices != null && persistedPatientMorgueServices.Any())
                    {
                        //some operations require less querying some lists are created twice to accomodate LINQ's specific requirements
                        var existingPatientMorgueServices = persistedPatientMorgueServices.ProjectedAsCollection<MorguePatientMorgueServiceDTO>();
                        if (existingPatientMorgueServices != null && existingPatientMorgueServices.Any())
                        {
                            var existingPatientMorgueServicesCollection = existingPatientMorgueServices.Select(c => c);
                            var patientMorgueServicesCollection = morguePatientMorgueServicesCollection.Select(c => c)
                                .ToList();
                            // The overlap between stored and requested links is decided by
                            // MorguePatientMorgueServiceDTOEqualityComparer. For example, stored
                            // {X, Y} and requested {Y, Z} give an overlap of {Y}, so Z is added
                            // and X removed.
                            var unionPatientMorgueServicesCollection = existingPatientMorgueServicesCollection.Intersect(
                                patientMorgueServicesCollection, new MorguePatientMorgueServiceDTOEqualityComparer())
                                .ToList();
                            var servicesToAdd =
                                patientMorgueServicesCollection.Except(unionPatientMorgueServicesCollection,
                                    new MorguePatientMorgueServiceDTOEqualityComparer());
                            var servicesToRemove = existingPatientMorgueServicesCollection.Except(unionPatientMorgueServicesCollection,
                                    new MorguePatientMorgueServiceDTOEqualityComparer());
                            // New links are created through the factory with the requested
                            // multiplier. Each added service's description, or an empty string, is
                            // collected for the alert text.
                            foreach (var item in servicesToAdd)
                            {
                                var persistedPatientMorgueService =
                                    MorguePatientMorgueServiceFactory.CreateMorguePatientMorgueService(morguePatientId, item.MorgueServiceId, item.Multiplier);
                                _morguePatientMorgueServiceRepository.Add(persistedPatientMorgueService, serviceHeader);
                                serviceList.Add(item.MorgueService.Description ?? "");
                            }
                            // Removal reloads each link by the id projected from the stored row; a
                            // row no longer found is skipped.
                            foreach (var itemToRemove in servicesToRemove)
                            {
                                var persistedPatientMorgueService = await _morguePatientMorgueServiceRepository.GetAsync(itemToRemove.Id, serviceHeader);
                                if (persistedPatientMorgueService != null)
                                    _morguePatientMorgueServiceRepository.Remove(persistedPatientMorgueService, serviceHeader);
                            }
                        }
                    }
                    else//create new ones
                    {
                        // First-time path: every requested service becomes a new link and its
                        // description goes into the alert list.
                        foreach (var item in morgueServices)
                        {
                            var persistedPatientMorgueService =
                                    MorguePatientMorgueServiceFactory.CreateMorguePatientMorgueService(morguePatientId, item.Id, item.Multiplier);
                            _morguePatientMorgueServiceRepository.Add(persistedPatientMorgueService, serviceHeader);
                            serviceList.Add(item.Description ?? "");
                        }
                    }

                    rowCount = await scope.SaveChangesAsync(serviceHeader);
                    // Zero saved rows still counts as success, so the alerts below are built
                    // whenever the save does not throw.
                    result = rowCount >= 0;
                }
                //send sms/email to the next of kin
                if (result)
                {
                    // Alerts go only to primary next of kin, each at their mobile line.
                    var contactCollection = await FindPrimaryNextOfKinsAsync(morguePatientId, serviceHeader);
                    var textAlerts = new List <TextAlertDTO>();
                    if (contactCollection != null && contactCollection.Any())
                    {
                        foreach (var contact in contactCollection)
                        {
                            // The body joins the collected descriptions with commas and ends with
                            // a period; services "A" and "B" give "...for the patient: A,B.".
                            var textAlert = new TextAlertDTO
                            {
                                TextMessageOrigin = (int)MessageOriginEnum.Automated,
                                TextMessageCatalyst = SystemTransactionCode.IncomeSourceCommissionReceivable.GetDescription(),
                                TextMessageRecipient = contact.AddressMobileLine,
                                TextMessageBody = string.Format("Hello {0}, the following funeral home service(s) has been added for {1}: {2}",
                                    contact.FullName, contact.MorguePatientFullName, string.Join(",", serviceList.ToArray()) + ".")
                            };
                            textAlert.MessageCategory = (int)MessageCategoryEnum.Automated;
                            textAlert.TextMessagePriority = (int)MessagePriority.Normal;
                            textAlert.TextMessageSecurityCritical = false;
                            textAlert.TextMessageCategory = (int)MessageCategory.AccountInformation;

                            textAlerts.Add(textAlert);
                        }
                        // Alerts are queued only when at least one primary next of kin exists. All
                        // of them are passed in a single call.
                        _textAlertAppService.AddNewTextAlerts(textAlerts, serviceHeader);
                    }
                }
            }

            return result;
        }

        public async Task<List<MorguePatientNextOfKinDTO>> FindNextOfKinsAsync(Guid morguePatientId, ServiceHeader serviceHeader)
        {
            // An empty patient id returns null without querying.
            if (morguePatientId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var specification = MorguePatientNextOfKinSpecifications.WithMorguePatientId(morguePatientId);
                    return await _morguePatientNextOfKinRepository.AllMatchingAsync<MorguePatientNextOfKinDTO>(specification, serviceHeader);
                }
            }
            return null;
        }

        public async Task<List<MorguePatientNextOfKinDTO>> FindPrimaryNextOfKinsAsync(Guid morguePatientId, ServiceHeader serviceHeader)
        {
            if (morguePatientId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    // Same as FindNextOfKinsAsync but restricted by the PrimaryNextOfKin
                    // specification; an empty id returns null.
                    var specification = MorguePatientNextOfKinSpecifications.PrimaryNextOfKin(morguePatientId);
                    return await _morguePatientNextOfKinRepository.AllMatchingAsync<MorguePatientNextOfKinDTO>(specification, serviceHeader);
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces the patient's whole next-of-kin list: all stored rows are removed and every
        /// supplied entry is added again, in one save. Returns false for a null or empty list or an
        /// unknown patient.
        /// </summary>
        public async Task<bool> UpdateNextOfKinsAsync(Guid morguePatientId, List<MorguePatientNextOfKinDTO> morguePatientNextOfKins,
            ServiceHeader serviceHeader)
        {
            if (morguePatientNextOfKins != null && morguePatientNextOfKins.Any())
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    // The patient must exist; otherwise nothing is removed and false is returned.
                    var persistedPatient = await _morguePatientRepository.GetAsync(morguePatientId, serviceHeader);
                    if (persistedPatient != null)
                    {
                        var specification = MorguePatientNextOfKinSpecifications.WithMorguePatientId(morguePatientId);
                        var persistedNextOfKins = await _morguePatientNextOfKinRepository.AllMatchingAsync(specification, serviceHeader);
                        //remove existing nextOfKins
                        if (persistedNextOfKins != null)
                        {
                            // Removing every stored row first means entries omitted from the new
                            // list disappear, and resubmitted ones come back as new rows.
                            persistedNextOfKins.ForEach(x => { _morguePatientNextOfKinRepository.Remove(x, serviceHeader); });
                        }
                        //then add again
                        if (morguePatientNextOfKins.Any())
                        {
                            foreach (var item in morguePatientNextOfKins)
                            {
                                // Unlike the patient's own address, next-of-kin addresses keep the
                                // email, land line, mobile line and internet fields. The mobile
                                // line is what service alerts are sent to.
                                var liveAddress = new Address(item.AddressAddressLine1, item.AddressAddressLine2, item.AddressStreet, item.AddressPostalCode,
                                    item.AddressCity, item.AddressEmail, item.AddressLandLine, item.AddressMobileLine, item.AddressInternet, default(double?), default(double?));
                                // Links each new row to the stored patient's id and keeps the
                                // IsPrimary flag, which decides who receives alerts.
                                var nextOfKin = MorguePatientNextOfKinFactory.CreateMorguePatientNextOfKin(persistedPatient.Id, (int)item.Salutation,
                                    item.FirstName, item.LastName, (int)item.IdentityCardType, item.IdentityCardNumber, (int)item.Gender, (int)item.Relationship,
                                    liveAddress, item.Remarks, item.IsPrimary);
                                _morguePatientNextOfKinRepository.Add(nextOfKin, serviceHeader);
                            }
                        }
                        var rowCount = scope.SaveChanges(serviceHeader); //maybe no changing happened
                        // Any non-negative row count, including zero, is reported as success.
                        return rowCount >= 0;
                    }
                }
            }

            // Reached for a null or empty list or a missing patient.
            return false;
        }
    }
}
