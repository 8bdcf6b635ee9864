/*
 * Describes an organisation rather than a person as an immutable value. It holds registration
 * details, founding date and regular meeting arrangements, all set once by the constructor.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    public class NonIndividual : ValueObject<NonIndividual>
    {
        public NonIndividual(string description, string registrationNumber, string registrationSerialNumber, DateTime? dateEstablished, int meetingFrequency, int meetingDayOfWeek, string meetingTime, string meetingPlace)
        {
            Description = description;
            RegistrationNumber = registrationNumber;
            RegistrationSerialNumber = registrationSerialNumber;
            DateEstablished = dateEstablished;
            MeetingFrequency = meetingFrequency;
            MeetingDayOfWeek = meetingDayOfWeek;
            MeetingTime = meetingTime;
            MeetingPlace = meetingPlace;
        }

        protected NonIndividual()
        {
        }

        public string Description { get; private set; }

        public string RegistrationNumber { get; private set; }

        public string RegistrationSerialNumber { get; private set; }

        /// <summary>
        /// DateEstablished is nullable, so an unknown founding date stays null.
        /// </summary>
        public DateTime? DateEstablished { get; private set; }

        /// <summary>
        /// Meeting frequency and day of week are plain ints with no range check. Their values are
        /// stored exactly as passed.
        /// </summary>
        public int MeetingFrequency { get; private set; }

        public int MeetingDayOfWeek { get; private set; }

        /// <summary>
        /// MeetingTime is free text, not a TimeSpan, so it is never parsed or checked as a time.
        /// </summary>
        public string MeetingTime { get; private set; }

        public string MeetingPlace { get; private set; }
    }
}
