/*
 * Records one risk with its description, owner, mitigation, remarks, occurrence date and int
 * ratings.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class RiskRegisterDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Description and Owner are the only required fields; under data annotations, null, empty
        /// or whitespace-only values fail.
        /// </summary>
        [Required]
        public string Description { get; set; }

        [Required]
        public string Owner { get; set; }

        public string Mitigation { get; set; }

        public string Remarks { get; set; }

        public DateTime OccurrenceDate { get; set; }

        public int Frequency { get; set; }

        public int Impact { get; set; }

        /// <summary>
        /// Severity is stored on its own; nothing here computes it from Frequency and Impact.
        /// </summary>
        public int Severity { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
