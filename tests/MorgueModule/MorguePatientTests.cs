/*
 * Exercises the morgue patient workflow through application services resolved from Fixture:
 * admission, release, duplicate identity cards, added services with next-of-kin text alerts,
 * samples and documents. Every test starts from MorgueSetup.AddPatientAsync, which builds a fresh
 * funeral home, room and two beds, so no two tests share a patient or a bed. A random eight-digit
 * identity card number for each test keeps the card-number searches and the duplicate check apart
 * from patients added by other tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.MorgueModule;
using Application.MainBoundedContext.MorgueModule.Services;
using Domain.MainBoundedContext.MessagingModule.Aggregates.TextAlertAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Xunit;

namespace Tests.MorgueModule
{
    public class MorguePatientTests
    {
        /// <summary>
        /// Random.Next excludes its upper bound, so the value lies between 10000000 and 99999998
        /// and the string is always eight digits.
        /// </summary>
        private static string NewIdentityCardNumber()
        {
            return new Random().Next(10000000, 99999999).ToString();
        }

        [Fact]
        public async Task AdmittedPatientGetsASerialNumberAndOccupiesTheBed()
        {
            var patient = await MorgueSetup.AddPatientAsync(NewIdentityCardNumber());

            // Admission must assign a serial number above zero and mark the record active.
            Assert.True(patient.SerialNumber > 0);
            Assert.Equal((byte)RecordStatusEnum.Active, patient.RecordStatus);
            // Occupancy is read back from the bed service, so adding the patient must also update
            // the bed it was given.
            Assert.True((await Fixture.Resolve<IBedAppService>().FindBedAsync(patient.BedId, Fixture.ServiceHeader)).IsOccupied);
            // Searching by the card number must return exactly one patient. Its FullName is built
            // from the first and last names set in MorgueSetup.NewPatient, and Single also fails
            // if another patient shares the number.
            Assert.Equal("John Kamau", (await Fixture.Resolve<IMorguePatientAppService>().FindMorguePatientsAsync(patient.IndividualIdentityCardNumber, 0, 0, 10, Fixture.ServiceHeader)).PageCollection.Single().FullName);
        }

        [Fact]
        public async Task ReleasedPatientStaysReleasedWhenEdited()
        {
            var patient = await MorgueSetup.AddPatientAsync(NewIdentityCardNumber());
            var service = Fixture.Resolve<IMorguePatientAppService>();
            // The release comes first, so the update below is applied to a record that is already
            // marked Removed.
            Assert.True(await service.ReleaseMorguePatientAsync(patient, Guid.Empty, 0, Fixture.ServiceHeader));

            var released = await service.FindMorguePatientAsync(patient.Id, Fixture.ServiceHeader);
            // Only the notes change, and the status read back afterwards must still be Removed, so
            // an update must not reactivate a released patient.
            released.AdditionalNotes = "Collected by family";
            Assert.True(await service.UpdateMorguePatientAsync(released, Fixture.ServiceHeader));

            Assert.Equal((byte)RecordStatusEnum.Removed, (await service.FindMorguePatientAsync(patient.Id, Fixture.ServiceHeader)).RecordStatus);
        }

        [Fact]
        public async Task SecondPatientWithTheSameIdentityCardIsRefused()
        {
            var patient = await MorgueSetup.AddPatientAsync(NewIdentityCardNumber());
            // The second patient goes into a bed in a different room, so the refusal can only come
            // from the repeated identity card number and not from the first bed being occupied.
            var room = await MorgueSetup.AddRoomWithBedsAsync("Other home");
            var bed = (await Fixture.Resolve<IBedAppService>().FindBedsAsync(room.Id, Fixture.ServiceHeader)).First();

            var exception = await Assert.ThrowsAsync<InvalidOperationException>(() => Fixture.Resolve<IMorguePatientAppService>().AddNewMorguePatientAsync(MorgueSetup.NewPatient(bed.Id, patient.IndividualIdentityCardNumber), Fixture.ServiceHeader));

            // StartsWith is used because only the opening of the message, which quotes the card
            // number, is fixed here.
            Assert.StartsWith(string.Format("Sorry, but Identity Card Number '{0}' has already been assigned", patient.IndividualIdentityCardNumber), exception.Message);
        }

        [Fact]
        public async Task AddedServicesKeepTheirMultiplierAndAreTextedToThePrimaryNextOfKin()
        {
            var patient = await MorgueSetup.AddPatientAsync(NewIdentityCardNumber());
            var service = Fixture.Resolve<IMorguePatientAppService>();
            // A random mobile number makes the recipient filter below match only the alert raised
            // in this test.
            var mobileLine = "+2547" + new Random().Next(10000000, 99999999);
            // Two next of kin are stored and only the first is primary; the alert query below
            // looks only at the primary's number.
            await service.UpdateNextOfKinsAsync(patient.Id, new List<MorguePatientNextOfKinDTO>
            {
                new MorguePatientNextOfKinDTO { FirstName = "Grace", LastName = "Kamau", AddressMobileLine = mobileLine, IsPrimary = true },
                new MorguePatientNextOfKinDTO { FirstName = "Paul", LastName = "Kamau", AddressMobileLine = "+254700000000" }
            }, Fixture.ServiceHeader);
            var cooling = await Fixture.Resolve<IMorgueServiceAppService>().AddNewMorgueServiceAsync(new MorgueServiceDTO { Description = "Cold storage" }, Fixture.ServiceHeader);

            // The multiplier of 3 is set only on this DTO and not on the service added above, so
            // reading back 3 shows that the patient's link keeps its own multiplier.
            Assert.True(await service.UpdateMorgueServicesAsync(patient.Id, new List<MorgueServiceDTO> { new MorgueServiceDTO { Id = cooling.Id, Description = cooling.Description, Multiplier = 3 } }, Fixture.ServiceHeader));

            Assert.Equal(3m, (await service.FindMorgueServicesAsync(patient.Id, Fixture.ServiceHeader)).Single().Multiplier);
            // The repository is queried directly inside a read-only context scope, which is
            // disposed when the block ends.
            using (Fixture.Resolve<IDbContextScopeFactory>().CreateReadOnly())
            {
                // Single fails if the primary next of kin got no alert or more than one; the
                // second next of kin's number is not checked.
                var alert = Fixture.Resolve<IRepository<TextAlert>>().AllMatching(new DirectSpecification<TextAlert>(x => x.TextMessage.Recipient == mobileLine), Fixture.ServiceHeader).Single();
                // The body names the primary next of kin, the patient and the description of each
                // added service.
                Assert.Equal("Hello Grace Kamau, the following funeral home service(s) has been added for John Kamau: Cold storage.", alert.TextMessage.Body);
                Assert.Equal((int)System.Messaging.MessagePriority.Normal, alert.TextMessage.Priority);
            }
        }

        [Fact]
        public async Task SampleIsTakenUntilReturned()
        {
            var patient = await MorgueSetup.AddPatientAsync(NewIdentityCardNumber());
            var technician = await Fixture.Resolve<IMorgueTechnicianAppService>().AddNewMorgueTechnicianAsync(new MorgueTechnicianDTO { FirstName = "Mary", OtherNames = "Achieng" }, Fixture.ServiceHeader);
            var service = Fixture.Resolve<IMorguePatientSampleAppService>();

            var sample = await service.AddNewMorguePatientSampleAsync(new MorguePatientSampleDTO { MorguePatientId = patient.Id, MorgueTechnicianId = technician.Id, Description = "Blood sample" }, Fixture.ServiceHeader);

            Assert.True(await service.SamplesTakenAsync(patient.Id, Fixture.ServiceHeader));
            // An option value of 7 is expected to be refused and to leave the sample taken; only
            // the named option is accepted.
            Assert.False(await service.ReturnMorguePatientSampleAsync(sample, 7, Fixture.ServiceHeader));
            Assert.True(await service.ReturnMorguePatientSampleAsync(sample, (int)MorguePatientSampleRecordStatusOption.TAKEN_BLOOD_SAMPLE_FOR_RELATIVES_TESTING, Fixture.ServiceHeader));
            // Once the only sample is returned, the patient must have no samples outstanding.
            Assert.False(await service.SamplesTakenAsync(patient.Id, Fixture.ServiceHeader));
            Assert.Equal(2, (await service.FindMorguePatientSampleAsync(sample.Id, Fixture.ServiceHeader)).RecordStatus);
        }

        [Fact]
        public async Task DocumentIsFoundAmongThePatientsDocuments()
        {
            var patient = await MorgueSetup.AddPatientAsync(NewIdentityCardNumber());
            var service = Fixture.Resolve<IMorguePatientDocumentAppService>();

            var document = await service.AddNewMorguePatientDocumentAsync(new MorguePatientDocumentDTO { MorguePatientId = patient.Id, FileName = "burial-permit.pdf", FileTitle = "Burial permit", FileMIMEType = "application/pdf" }, Fixture.ServiceHeader);

            // The search text matches part of the file name and title, and because the patient has
            // only this document, Single confirms that nothing else is returned.
            Assert.Equal(document.Id, (await service.FindMorguePatientDocumentsAsync(patient.Id, "permit", 0, 10, Fixture.ServiceHeader)).PageCollection.Single().Id);
        }
    }
}
