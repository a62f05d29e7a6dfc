/*
 * Declares contract 33 for a journey. It holds its player character dependencies, a list of
 * journey points, its state and settings, and a serialized record-mode backup. It also has a
 * preset path with a start index, a variable snapshot checksum and a flag for keeping overridden
 * variables.
 */
using System.Collections.Generic;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Journeys
{
    [InterfaceId(33)]
    public interface ICJourney : IContract
    {
        [PropertyId(1)]
        CustodianObservableModelDependencyList PlayerCharacters { get; set; }

        [PropertyId(2)]
        CustodianObservableModelList<JourneyPoint> JourneyPoints { get; set; }

        /// <summary>
        /// JourneyStates has only two values, Normal and Recording, declared in JourneyEnums.
        /// </summary>
        [PropertyId(3)]
        JourneyStates JourneyState { get; set; }

        [PropertyId(4)]
        JourneySettings JourneySettings { get; set; }

        [PropertyId(5)]
        Elravo.ModelFramework.Serialization.SnapshotSerializer.SerializedModelInformation RecordModeBackup { get; set; }

        [PropertyId(6)]
        List<ModelReference<BusinessModel>> PresetPath { get; set; }

        [PropertyId(7)]
        int PresetPathStartIndex { get; set; }

        [PropertyId(8)]
        uint VariableSnapshotChecksum { get; set; }

        [PropertyId(9)]
        bool KeepOverridenVariables { get; set; }

        IInterfaceSchema JourneyInterfaceSchema { get; }
    }
}
