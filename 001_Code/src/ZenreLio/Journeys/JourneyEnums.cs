/*
 * Defines the enumerations used by journeys: expression kinds, the actions that reach a point,
 * navigation direction, background, duration and transition modes, point kinds, journey state, and
 * the simulation and snapshot view modes.
 */
namespace ZenreLio.Journeys
{
    public enum ExpressionType
    {
        None,
        Condition,
        Outcome
    }

    /// <summary>
    /// Invalid is listed first, so it is the value 0 that an unassigned field of this type holds.
    /// </summary>
    public enum JourneyActionTypes
    {
        Invalid,
        JourneyStart,
        Skip,
        Next,
        Submerge,
        Emerge,
        Branch,
        EndPoint
    }

    public enum JourneyNavigationActions
    {
        Forward,
        Backward
    }

    /// <summary>
    /// In this enum and the next five, Inherited comes first, which makes it the zero default
    /// value.
    /// </summary>
    public enum JourneyPointBackgroundColorGradientModes
    {
        Inherited,
        Off,
        On
    }

    public enum JourneyPointBackgroundColorModes
    {
        Inherited,
        FromNode,
        Custom
    }

    public enum JourneyPointBackgroundImageModes
    {
        Inherited,
        FromNode,
        Custom
    }

    public enum JourneyPointBackgroundImagePositioningModes
    {
        Inherited,
        Fitting,
        Filling,
        Stretched,
        Repeating,
        Centered
    }

    public enum JourneyPointDurationModes
    {
        Inherited,
        Fixed
    }

    public enum JourneyPointTransitionModes
    {
        Inherited,
        None,
        Animated
    }

    public enum JourneyPointTypes
    {
        Invalid,
        FlowFragment,
        Dialogue,
        DialogueFragment,
        Connection,
        Pin,
        Hub,
        Jump,
        FlowConnectionSelection,
        DialogueConnectionSelection,
        InputPinSelection,
        OutputPinSelection,
        ConditionNode,
        OutcomeNode
    }

    public enum JourneyStates
    {
        Normal,
        Recording
    }

    public enum SimulationViewModes
    {
        /// <summary>
        /// Values start at 1, so the default value 0 matches neither member.
        /// </summary>
        Player = 1,
        Designer = 2
    }

    public enum VariableSnapshotViewMode
    {
        All,
        CurrentlyChanged,
        FromBeginningChanged
    }
}
