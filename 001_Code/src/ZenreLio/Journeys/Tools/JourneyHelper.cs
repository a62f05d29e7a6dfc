/*
 * Static helpers that compare journey action types, find journey points whose model reference is
 * no longer alive, and build the text shown for a journey point. Each broken-reference query on a
 * Journey goes through the per-point check HasBrokenReferences(JourneyPoint).
 */
using System;
using Elravo.ModelFramework;
using ZenreLio.Story;
using System.Collections.Generic;
using System.Linq;
using ZalreZo.StaticUtils;

namespace ZenreLio.Journeys.Tools
{
    public static class JourneyHelper
    {
        /// <summary>
        /// Next, Submerge and Emerge form one group of advancing actions.
        /// </summary>
        public static bool IsNextAction(JourneyActionTypes aActionType)
        {
            return aActionType == JourneyActionTypes.Next || aActionType == JourneyActionTypes.Submerge || aActionType == JourneyActionTypes.Emerge;
        }

        public static bool AreEquivalent(JourneyActionTypes aLeft, JourneyActionTypes aRight)
        {
            // Two types match when they are equal or when both belong to the advancing group. For
            // example, Submerge against Emerge gives true, while Next against any type outside the
            // group gives false.
            return aLeft == aRight || (IsNextAction(aLeft) && IsNextAction(aRight));
        }

        public static bool HasBrokenReferences(Journey aJourney)
        {
            // The method group binds to the JourneyPoint overload below, so the check stops at the
            // first point whose reference is not alive.
            return aJourney.JourneyPoints.Any(HasBrokenReferences);
        }

        public static IEnumerable<JourneyPoint> GetConflictedJourneyPoints(Journey aJourney)
        {
            return aJourney.JourneyPoints.Where(HasBrokenReferences);
        }

        public static int CountBrokenReferences(Journey aJourney)
        {
            // The where-query is enumerated again on every call, and each reference is re-checked
            // each time.
            return GetConflictedJourneyPoints(aJourney).Count();
        }

        public static bool HasBrokenReferences(JourneyPoint aJourneyPoint)
        {
            // A point counts as broken exactly when its ModelReference reports that it is not
            // alive.
            return !aJourneyPoint.ModelReference.IsAlive;
        }

        public static string GetJourneyPointDisplayName(JourneyPoint aJourneyPoint)
        {
            var lPlayerText = string.Empty;
            // The cached name is read for every point, but only the node-like types below use it.
            var lDisplayName = aJourneyPoint.ModelReference.CachedDisplayName;

            switch (aJourneyPoint.JourneyPointType)
            {
                case JourneyPointTypes.Connection:
                    // A connection is shown with the localized caption of the Connection type
                    // rather than with its own name.
                    lPlayerText = RootModel.Instance.TextRepository.LocalizeString("Elravo.ModelFramework.Connection._Self_.Caption");
                    break;
                case JourneyPointTypes.FlowFragment:
                case JourneyPointTypes.Dialogue:
                case JourneyPointTypes.DialogueFragment:
                case JourneyPointTypes.Hub:
                case JourneyPointTypes.Jump:
                case JourneyPointTypes.InputPinSelection:
                case JourneyPointTypes.OutputPinSelection:
                case JourneyPointTypes.ConditionNode:
                case JourneyPointTypes.OutcomeNode:
                    lPlayerText = lDisplayName;
                    break;
                case JourneyPointTypes.Pin:
                case JourneyPointTypes.FlowConnectionSelection:
                case JourneyPointTypes.DialogueConnectionSelection:
                    // Pins and connection selections take their text from the scripting manager's
                    // localized pin name, not from the cached display name.
                    lPlayerText = Elravo.Editor.Scripting.ScriptingManager.Instance.LocalizePinDisplayName(aJourneyPoint.ModelReference);
                    break;
            }

            // Any JourneyPointType not listed in the switch falls through and returns an empty
            // string.
            return lPlayerText;
        }
    }
}
