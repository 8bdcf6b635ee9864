using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientAgg
{
    public static class MorguePatientSpecifications
    {
        /// <summary>
        /// Patients holding the identity card number; with activeOnly, only those not yet released.
        /// </summary>
        public static Specification<MorguePatient> MorguePatientIndividualIdentityCardNumber(string identityCardNumber, bool activeOnly)
        {
            Specification<MorguePatient> specification = new DirectSpecification<MorguePatient>(p => p.Individual.IdentityCardNumber == identityCardNumber);

            if (activeOnly)
                specification &= new DirectSpecification<MorguePatient>(p => p.RecordStatus == (byte)RecordStatusEnum.Active);

            return specification;
        }

        /// <summary>
        /// Patients whose names, identity card number or notes hold the text; morguePatientFilter is a RecordStatusEnum
        /// value to keep, or 0 for every status.
        /// </summary>
        public static Specification<MorguePatient> MorguePatientFullText(string text, int morguePatientFilter)
        {
            Specification<MorguePatient> specification = new TrueSpecification<MorguePatient>();

            if (morguePatientFilter != 0)
            {
                var recordStatus = (byte)morguePatientFilter;

                specification &= new DirectSpecification<MorguePatient>(p => p.RecordStatus == recordStatus);
            }

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            return specification & new DirectSpecification<MorguePatient>(p => p.Individual.FirstName.ToLower().Contains(text) || p.Individual.LastName.ToLower().Contains(text) ||
                p.Individual.IdentityCardNumber.ToLower().Contains(text) || p.AdditionalNotes.ToLower().Contains(text));
        }
    }
}
