/*
 * Describes one instrument type that can be added, pairing its id and description with a data
 * source id supplied by the caller.
 */
using TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces;
using System;

namespace TORLANOR.BluetoothLE
{
    internal class SupportedInstrumentType : ISupportedInstrumentTypesToAdd
    {
        public SupportedInstrumentType(Guid id, string description, Guid assemblyID)
        {
            Id = id;
            Description = description;
            dataSourceId = assemblyID;
        }

        public Guid Id { get; set; }

        public Guid dataSourceId { get; set; }

        public string Description { get; set; }
    }
}
