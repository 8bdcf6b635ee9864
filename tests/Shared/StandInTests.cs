/*
 * Makes three separate checks. The broker writes a text-alert request as one message file in the
 * configured queue folder. KBCsv reads a header and then its records, quoted fields included.
 * RazorEngine renders the members of a dynamic model.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.Services;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;
using Kent.Boogaart.KBCsv;
using RazorEngine;
using Xunit;

namespace Tests.Shared
{
    public class StandInTests
    {
        [Fact]
        public void BrokerPutsEachRequestOnTheQueueAsOneMessage()
        {
            var queuePath = Fixture.Resolve<IServiceBrokerConfigOptions>().GetServiceBrokerSettings(Fixture.ServiceHeader).QueuePath;
            // Directory.GetFiles throws on a missing folder, so the queue folder is created first
            // when needed.
            Directory.CreateDirectory(queuePath);
            // Files already in the queue are noted here so that only messages written by this call
            // are searched.
            var before = Directory.GetFiles(queuePath);
            // A random recipient marks this test's message among any others written to the same
            // queue.
            var recipient = "2547" + Guid.NewGuid().ToString("N").Substring(0, 8);

            Fixture.Resolve<IBrokerService>().ProcessTextAlerts(DMLCommand.Insert, Fixture.ServiceHeader, new TextAlertDTO { TextMessageRecipient = recipient, TextMessageBody = "Welcome" });

            // Assert.Single fails unless exactly one new file contains the recipient.
            var message = File.ReadAllText(Assert.Single(Directory.GetFiles(queuePath).Except(before), file => File.ReadAllText(file).Contains(recipient)));
            Assert.Contains("ProcessTextAlerts", message);
        }

        [Fact]
        public void CsvReaderReadsTheHeaderThenEachRecord()
        {
            // The quotes keep the comma in "Doe, Jane" inside a single field, so the first record
            // still has three fields.
            using (var csvReader = new CsvReader(new StringReader("Number,Name,Amount\n1,\"Doe, Jane\",100\n2,Roe,50\n")))
            {
                csvReader.ReadHeaderRecord();
                var records = new List<DataRecord>();
                while (csvReader.HasMoreRecords)
                    records.Add(csvReader.ReadDataRecord());

                Assert.Equal(2, records.Count);
                Assert.Equal(3, records[0].Count);
                Assert.Equal("Doe, Jane", records[0][1]);
                Assert.Equal("50", records[1][2]);
                // The expected 3 counts the header record together with the two data records.
                Assert.Equal(3, csvReader.RecordNumber);
            }
        }

        [Fact]
        public void TemplateRendersTheModelsMembers()
        {
            IDictionary<string, object> model = new ExpandoObject();
            model.Add("PaddedBranchCode", "001");
            model.Add("PaddedSerialNumber", "000042");

            // "@@" renders as a literal "@", and the parentheses end the member name so "@@24" is
            // not read as part of it. A null model type with an ExpandoObject lets
            // Model.PaddedBranchCode resolve at run time.
            Assert.Equal("LN/001/000042@24", Engine.Razor.RunCompile("LN/@Model.PaddedBranchCode/@(Model.PaddedSerialNumber)@@24", "StandIn_Reference.cshtml", null, model));
        }
    }
}
