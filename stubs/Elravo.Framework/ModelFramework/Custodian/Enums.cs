// Replacement of the maker's framework, written from this project's callers.
using System;

namespace Elravo.ModelFramework.Custodian
{
    /// <summary>Mode of the running operation; spellings of one mode share a value.</summary>
    public enum CustodianModes
    {
        None = 0, Undefined = 0, Default = 0, DefaultMode = 0, Normal = 0, Editor = 0, Standard = 0, Live = 0, Edit = 0, Interactive = 0, Writing = 0, ModelNormal = 0,
        UndoRedo = 1, Undo = 1, Redo = 1, Undoing = 1, Redoing = 1, UndoRedoMode = 1,
        Disabled = 2,
        Synchronize = 3,
        Template = 4,
        ModelAdapter = 5,
        Custom = 6,
        AutoCorrect = 7,
        ChainChanges = 8,
        Chained = 9,
        Migration = 10,
        Runtime = 11,
        ModelSilentNotify = 12,
        ModelSilentNoNotify = 13
    }

    /// <summary>State of the framework; spellings of one state share a value.</summary>
    public enum CustodianStates
    {
        Runtime = 0,
        Activate = 1,
        CreatingModel = 2, ModelCreation = 2, Init = 2, Initializing = 2,
        Loading = 3, Load = 3, ModelLoad = 3, TransientLoad = 3, Deserializing = 3, DeSerialization = 3, Persistency = 3, Startup = 3, PostLoad = 3, Restore = 3, Import = 3,
        VersionConversion = 4,
        Cloning = 5, Copy = 5,
        Deleting = 6, Destroying = 6, ModelDestruction = 6, ModelDeletingDown = 6, ModelDeletingUp = 6, Unchaining = 6, ModelUnchaining = 6,
        ModelChaining = 7,
        UndoRedo = 8, Undo = 8, Undoing = 8, Redo = 8,
        RestoringBackup = 9,
        Locked = 10,
        Unlocked = 11,
        Logon = 12,
        Exit = 13,
        Reset = 14,
        Resetting = 15,
        Export = 16,
        CheckIntegrity = 17,
        InvokingCustodianSetRawValues = 18,
        ListMoving = 19
    }

    /// <summary>Answer of a custodian: accept (0) or veto (1).</summary>
    public enum CustodianResult
    {
        Ok = 0, Continue = 0, ValueAccepted = 0, ExecuteOriginalFunctionality = 0, Irrelevant = 0, Ignore = 0, Fire = 0,
        Skip = 1, Stop = 1, Terminate = 1
    }

    [Flags]
    public enum CustodianPropertyFlag
    {
        None = 0, NoFlags = 0, Normal = 0,
        Transient = 1, NeedsRealConnection = 1, IgnoreUndoRedo = 1,
        OwnedSubModel = 4, Owning = 4, OwnedModel = 4, SettingConsistent = 4, DontRaiseUnchanged = 4, FireModelPropertyChangedOnUTP = 4, NoReadOnlyCheck = 4,
        UndoRedoEnabled = 4, ATTACHED = 4, ForceSet = 4, NoRecursion = 4, ObserveCollectionChanges = 4,
        Journeys = 1 << 3,
        SuppressObserverNotification = 1 << 4,
        Observable = 1 << 5,
        NewDataBasePropertyIteration = 1 << 6,
        MakeReference = 1 << 7,
        AllowManual = 1 << 8,
        ScriptExpression = 1 << 9,
        Collection = 1 << 10,
        AllowModificationInTemporaryState = 1 << 11,
        SetterOnlyOnDirect = 1 << 12,
        ReferenceProperty = 1 << 13,
        ObservableModelReference = 1 << 14,
        NoTransactionsNeeded = 1 << 15,
        NoDirty = 1 << 16,
        Manual = 1 << 17,
        MakeProperty = 1 << 18,
        DowncastToBaseType = 1 << 19
    }

    [Flags]
    public enum CustodianDictionaryFlag
    {
        None = 0,
        TrackReferences = 1,
        RemoveReferenceTrackingGateways = 2,
        ProtectModel = 4,
        NewDataBaseInterestingKey = 8,
        MakeReferenceValues = 16,
        MakeReferenceDictionary = 32,
        MakeMaster = 64,
        MaintainAssociateSet = 128,
        ItemPropertyChanged = 256,
        OnlyModifyElements = 512, CustodianEnabled = 512, NewDataBaseDictionaryIteration = 512, AllowDuplicatesInUnsorted = 512,
        ElementRemoved = 1024,
        ElementAdded = 2048
    }

    [Flags]
    public enum CustodianListCollectionFlag
    {
        None = 0,
        MakeReferenceList = 1,
        MakeReferenceElements = 2,
        MakeMaster = 4,
        ItemPropertyChanged = 8,
        Insert = 16,
        ElementRemoved = 32,
        ElementInserted = 64,
        ElementAdded = 128,
        AddRemove = 256
    }
}
