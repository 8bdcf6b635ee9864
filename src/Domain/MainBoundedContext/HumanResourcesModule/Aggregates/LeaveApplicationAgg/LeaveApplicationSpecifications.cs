/*
 * Builds LeaveApplication query specifications from small pieces: employee plus a status list,
 * authorized and not yet ended, a status-and-text search, and a date-window overlap joined to that
 * search. The wider specifications call the narrower ones and join them with the & operator, so
 * each condition is written once.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.LeaveApplicationAgg
{
    public static class LeaveApplicationSpecifications
    {
        public static Specification<LeaveApplication> DefaultSpec()
        {
            return new TrueSpecification<LeaveApplication>();
        }

        /// <summary>
        /// statuses is a params array tested against Status. An empty list matches nothing, because
        /// Contains on an empty array is false. For example, (id, 1, 2) keeps that employee's
        /// applications with Status 1 or 2.
        /// </summary>
        public static Specification<LeaveApplication> LeaveApplicationWithEmployeeId(Guid employeeId, params int[] statuses)
        {
            return new DirectSpecification<LeaveApplication>(x => x.EmployeeId == employeeId && statuses.Contains(x.Status));
        }

        /// <summary>
        /// Authorized applications of the employee whose leave has not yet ended.
        /// </summary>
        public static Specification<LeaveApplication> ActiveLeaveApplicationWithEmployeeId(Guid employeeId)
        {
            // Taken once, at midnight, when the specification is built. A leave whose EndDate is
            // today at 00:00 still counts, but one that ended yesterday does not. A specification
            // kept past midnight keeps the earlier day.
            var today = DateTime.Today;

            return LeaveApplicationWithEmployeeId(employeeId, (int)LeaveApplicationStatus.Authorized)
                & new DirectSpecification<LeaveApplication>(x => x.Duration.EndDate >= today);
        }

        /// <summary>
        /// Matches the text in the employee's name or the reason; a filter other than -1 also restricts the status.
        /// </summary>
        public static Specification<LeaveApplication> LeaveApplicationFullText(string text, int leaveApplicationFilter)
        {
            // Starts from the match-all default, so with a negative filter and blank text every
            // application matches.
            Specification<LeaveApplication> specification = DefaultSpec();

            // Any negative filter skips the status test. Zero or more keeps only that exact
            // Status; for example, 2 keeps Status == 2.
            if (leaveApplicationFilter >= 0)
                specification &= new DirectSpecification<LeaveApplication>(x => x.Status == leaveApplicationFilter);

            if (!string.IsNullOrWhiteSpace(text))
            {
                // Matched case-insensitively against the reason, the leave type's description, and
                // the employee's first and last names reached through
                // Employee.Customer.Individual.
                text = text.Trim().ToLower();

                specification &= new DirectSpecification<LeaveApplication>(x => x.Reason.ToLower().Contains(text) || x.LeaveType.Description.ToLower().Contains(text)
                    || x.Employee.Customer.Individual.FirstName.ToLower().Contains(text) || x.Employee.Customer.Individual.LastName.ToLower().Contains(text));
            }

            return specification;
        }

        public static Specification<LeaveApplication> LeaveApplicationWithDateRangeAndFullText(DateTime startDate, DateTime endDate, string text, int leaveApplicationFilter)
        {
            var from = startDate.Date;
            var to = endDate.Date;

            // The window bounds are cut to whole days and tested for overlap, then joined with the
            // status and text search from LeaveApplicationFullText.
            return new DirectSpecification<LeaveApplication>(x => x.Duration.StartDate <= to && x.Duration.EndDate >= from)
                & LeaveApplicationFullText(text, leaveApplicationFilter);
        }
    }
}
