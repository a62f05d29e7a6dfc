/*
 * Decides which children each hierarchical model exposes during traversal, using option flags read
 * once in the constructor. GetChildren tests the model's type in a fixed order and the first match
 * wins, so a journey or variables holder never reaches the later checks. Anything unmatched, or a
 * pin or anchor model whose flag is off, falls back to its plain Children.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZenreLio.Journeys;
using ZenreLio.Scripting;
using ZenreLio.Worlds;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Search.OdtEnumerator;
using Elravo.ModelFramework.Search;

namespace ZenreLio.Tools
{
    class ModelEmitter : IChildrenGettter
    {
        private readonly bool mEnumerateVariables;
        private readonly bool mEnumerateJourneyPoints;
        private readonly bool mEnumeratePins;
        private readonly bool mEnumerateAnchors;

        /// <summary>
        /// Shared by every instance and returned whenever a journey or variables flag is off, so no
        /// new list is built in those cases.
        /// </summary>
        private static readonly ReadOnlyCollection<HierarchicalModel> sEmptyList =
            new ReadOnlyCollection<HierarchicalModel>(new List<HierarchicalModel>());

        public ModelEmitter(EmitterOptions aOptions)
        {
            mEnumerateJourneyPoints = aOptions.HasFlag(EmitterOptions.EnumerateJourneyPoints);
            mEnumeratePins = aOptions.HasFlag(EmitterOptions.EnumeratePins);
            mEnumerateVariables = aOptions.HasFlag(EmitterOptions.EnumerateVariables);
            mEnumerateAnchors = aOptions.HasFlag(EmitterOptions.EnumerateAnchors);
        }

        public ReadOnlyCollection<HierarchicalModel> GetChildren(HierarchicalModel aModel)
        {
            // Journeys are checked first, so with the journey-points flag off they report no
            // children at all, not even their ordinary Children.
            var journey = aModel as Journey;
            if (journey != null)
                return mEnumerateJourneyPoints
                    ? new ReadOnlyCollection<HierarchicalModel>(journey.JourneyPoints.Cast<HierarchicalModel>().ToList())
                    : sEmptyList;

            var variablesModel = aModel as ICVariables;
            if (variablesModel != null)
            {
                // Variables holders stop here whatever the flag, never falling through to the pin,
                // anchor or Children checks.
                if (!mEnumerateVariables) return sEmptyList;
                var list = new List<HierarchicalModel>();
                list.AddRange(variablesModel.Variables.Cast<HierarchicalModel>().ToList());
                return new ReadOnlyCollection<HierarchicalModel>(list);
            }

            var connectableModel = aModel as ConnectableModel;
            // With pins off, a connectable model skips this branch and may still match the anchors
            // check or fall back to Children.
            if (connectableModel != null && mEnumeratePins)
            {
                var list = new List<HierarchicalModel>();
                // Order is inputs, outputs, then ordinary children: 2 inputs, 1 output and 3
                // children give 6 entries in that order.
                list.AddRange(connectableModel.InputPins);
                list.AddRange(connectableModel.OutputPins);
                list.AddRange(connectableModel.Children);
                return new ReadOnlyCollection<HierarchicalModel>(list);
            }

            var modelWithAnchors = aModel as IModelWithAnchors;
            if (modelWithAnchors != null && mEnumerateAnchors)
            {
                var list = new List<HierarchicalModel>();
                // Only anchors are returned, not Children, and the model must also implement
                // ICModelWithAnchors for this cast to succeed.
                list.AddRange(((ICModelWithAnchors)modelWithAnchors).Anchors);
                return new ReadOnlyCollection<HierarchicalModel>(list);
            }

            return new ReadOnlyCollection<HierarchicalModel>(aModel.Children);
        }
    }
}
