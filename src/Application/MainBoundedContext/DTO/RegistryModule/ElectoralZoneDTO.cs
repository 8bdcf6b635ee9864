/*
 * Represents one node of an electoral zone tree, like DutyStationDTO but without a Code.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class ElectoralZoneDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid? ParentId { get; set; }

        public ElectoralZoneDTO Parent { get; set; }

        public string Description { get; set; }

        public int Type { get; set; }

        public int Depth { get; set; }

        public string Remarks { get; set; }

        public bool IsLocked { get; set; }

        /// <summary>
        /// Children is a List that stays null, not empty, until it is assigned; Parent behaves the
        /// same way.
        /// </summary>
        public List<ElectoralZoneDTO> Children { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
