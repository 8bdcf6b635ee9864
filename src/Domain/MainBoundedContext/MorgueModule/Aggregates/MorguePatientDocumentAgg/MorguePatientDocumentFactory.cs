/*
 * Creates a MorguePatientDocument for a patient from the file details passed in, then gives it a
 * new identity. Nothing here checks that the patient exists or that the fields are filled.
 */
using System;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientDocumentAgg
{
    public static class MorguePatientDocumentFactory
    {
        public static MorguePatientDocument CreateMorguePatientDocument(Guid morguePatientId, string fileName, string fileTitle, string fileDescription, string fileMIMEType)
        {
            var morguePatientDocument = new MorguePatientDocument
            {
                MorguePatientId = morguePatientId,
                FileName = fileName,
                FileTitle = fileTitle,
                FileDescription = fileDescription,
                FileMIMEType = fileMIMEType
            };

            // Each call generates its own identity rather than taking one from the caller.
            morguePatientDocument.GenerateNewIdentity();

            return morguePatientDocument;
        }
    }
}
