/*
 * Describes one file attached to a morgue patient: its stored name, title, description and MIME
 * type. It is linked to the patient by MorguePatientId, with MorguePatient as the navigation
 * property.
 */
using System;
using Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientDocumentAgg
{
    public class MorguePatientDocument : Entity
    {
        public Guid MorguePatientId { get; set; }

        public virtual MorguePatient MorguePatient { get; set; }

        public string FileName { get; set; }

        public string FileTitle { get; set; }

        public string FileDescription { get; set; }

        public string FileMIMEType { get; set; }
    }
}
