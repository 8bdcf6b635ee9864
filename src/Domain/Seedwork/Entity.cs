using System;

namespace Domain.Seedwork
{
    /// <summary>
    /// Base class of every aggregate and entity: a Guid identity, a database-generated sequence for stable
    /// ordering, and who created it and when.
    /// </summary>
    public abstract class Entity
    {
        public Guid Id { get; set; }

        public int SequentialId { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public bool IsTransient()
        {
            return Id == Guid.Empty;
        }

        public void GenerateNewIdentity()
        {
            if (IsTransient())
                Id = IdentityGenerator.NewSequentialGuid();
        }

        public void ChangeCurrentIdentity(Guid identity)
        {
            if (identity != Guid.Empty)
                Id = identity;
        }
    }
}
