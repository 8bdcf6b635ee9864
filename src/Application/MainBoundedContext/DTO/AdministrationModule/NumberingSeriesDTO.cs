/*
 * Defines a number series with first, next and last numbers, padding, prefix and suffix, and lock
 * and seeding flags.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class NumberingSeriesDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        [Required]
        public string Description { get; set; }

        /// <summary>
        /// The three bounds are separate ints; nothing here checks that FirstNumber is at most
        /// NextNumber, or that NextNumber is at most LastNumber.
        /// </summary>
        public int FirstNumber { get; set; }

        public int NextNumber { get; set; }

        public int LastNumber { get; set; }

        public int Padding { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }

        public bool IsLocked { get; set; }

        public bool SeedSequentialNumbers { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
