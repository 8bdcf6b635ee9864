/*
 * Describes one currency by its description, symbol and ISO code and number.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class CurrencyDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        /// <summary>
        /// When validated through data annotations, [Required] rejects null and, by default, empty
        /// or whitespace-only strings. Symbol has no such check.
        /// </summary>
        [Required]
        public string Description { get; set; }

        public string Symbol { get; set; }

        [Required]
        public string ISOCode { get; set; }

        public int ISONumber { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
