/*
 * Builds a remark by calling GenerateNewIdentity and then setting Description. IsLocked keeps its
 * default of false until Lock is called.
 */
namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.DataAttachmentRemarkAgg
{
    public static class DataAttachmentRemarkFactory
    {
        public static DataAttachmentRemark CreateDataAttachmentRemark(string description)
        {
            var dataAttachmentRemark = new DataAttachmentRemark();

            dataAttachmentRemark.GenerateNewIdentity();

            dataAttachmentRemark.Description = description;

            return dataAttachmentRemark;
        }
    }
}
