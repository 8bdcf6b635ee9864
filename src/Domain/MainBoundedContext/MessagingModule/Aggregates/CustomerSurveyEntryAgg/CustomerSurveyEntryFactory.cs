/*
 * Creates a CustomerSurveyEntry from all of its values, status and response included, calls
 * GenerateNewIdentity, and returns it.
 */
using System;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.CustomerSurveyEntryAgg
{
    public static class CustomerSurveyEntryFactory
    {
        public static CustomerSurveyEntry CreateCustomerSurveyEntry(Guid customerId, Guid surveyEntryId, string msisdn, byte status, string response, bool isLastEntry)
        {
            var customerSurveyEntry = new CustomerSurveyEntry
            {
                CustomerId = customerId,
                SurveyEntryId = surveyEntryId,
                MSISDN = msisdn,
                Status = status,
                Response = response,
                IsLastEntry = isLastEntry
            };

            // Called after the initializer, so the entry already holds every value passed in.
            customerSurveyEntry.GenerateNewIdentity();

            return customerSurveyEntry;
        }
    }
}
