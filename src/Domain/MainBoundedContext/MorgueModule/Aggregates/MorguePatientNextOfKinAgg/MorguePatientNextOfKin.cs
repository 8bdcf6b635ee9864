/*
 * Records one next of kin for a morgue patient: name, identity card, gender, relationship,
 * address, remarks and a primary flag. The patient is linked through MorguePatientId.
 */
using System;
using Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientNextOfKinAgg
{
    public class MorguePatientNextOfKin : Entity
    {
        public Guid MorguePatientId { get; set; }

        public virtual MorguePatient MorguePatient { get; set; }

        /// <summary>
        /// Salutation, IdentityCardType, Gender and Relationship are plain ints whose meanings are
        /// defined outside this class.
        /// </summary>
        public int Salutation { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public int IdentityCardType { get; set; }

        public string IdentityCardNumber { get; set; }

        public int Gender { get; set; }

        public int Relationship { get; set; }

        public virtual Address Address { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// PrimaryNextOfKin selects on this flag; nothing here stops several kin of the same
        /// patient from being marked primary.
        /// </summary>
        public bool IsPrimary { get; set; }
    }
}
