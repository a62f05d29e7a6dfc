// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elravo.ModelFramework.Utils
{
    /// <summary>Pins, connections and the paths through a flow (node, pin, connection, pin, node ...).</summary>
    public static class ConnectionHelper
    {
        public enum Directions
        {
            /// <summary>Connections ending at the pin.</summary>
            Input,
            /// <summary>Connections starting at the pin.</summary>
            Output
        }

        /// <summary>The target pin (Input) or the source pin (Output) of the connection.</summary>
        public static Pin GetPin(Connection aConnection, PinType aPinType)
        {
            return aPinType == PinType.Input ? aConnection.TargetPin.Model : aConnection.SourcePin.Model;
        }

        public static List<Connection> GetConnections(Pin aPin, Directions aDirection)
        {
            return ModelRepository.Instance.GetModels<Connection>()
                .Where(c => (aDirection == Directions.Input ? c.TargetPin : c.SourcePin).Id == aPin.Id).ToList();
        }

        public static PinType GetPinType(Pin aPin)
        {
            return aPin.PinType;
        }

        /// <summary>The node a path element leads to: a connection's target node, a pin's owner, else the model itself.</summary>
        public static BusinessModel GetNextDiagramItem(BusinessModel aModel)
        {
            Connection connection = aModel as Connection;
            if (connection != null)
            {
                Pin target = connection.TargetPin.Model;
                return target != null ? GetNextDiagramItem(target) : null;
            }
            Pin pin = aModel as Pin;
            return pin != null ? pin.Parent as BusinessModel : aModel;
        }

        /// <summary>Follows the flow downstream from aStart. Each path ending where aStop is true becomes aLeaf(path); results of branches are
        /// combined with aMerge; aSort orders the connections of a pin; aGateway(model, path, results) adds further paths of a model (true: results is its result,
        /// the connections are followed too).
        /// Loops and dead ends give no result (default).</summary>
        public static T ResolvePathsForward<T>(this BusinessModel aStart, Func<List<ModelReference<BusinessModel>>, bool> aStop, List<ModelReference<BusinessModel>> aPath,
            Func<List<ModelReference<BusinessModel>>, T> aLeaf, Action<T, T> aMerge, Func<IEnumerable<Connection>, List<Connection>> aSort = null,
            Func<BusinessModel, List<ModelReference<BusinessModel>>, T, bool> aGateway = null)
        {
            return Resolve(aStart, true, aStop, aPath, aLeaf, aMerge, aSort, aGateway);
        }

        /// <summary>As ResolvePathsForward, upstream.</summary>
        public static T ResolvePathsBackward<T>(this BusinessModel aStart, Func<List<ModelReference<BusinessModel>>, bool> aStop, List<ModelReference<BusinessModel>> aPath,
            Func<List<ModelReference<BusinessModel>>, T> aLeaf, Action<T, T> aMerge, Func<IEnumerable<Connection>, List<Connection>> aSort = null,
            Func<BusinessModel, List<ModelReference<BusinessModel>>, T, bool> aGateway = null)
        {
            return Resolve(aStart, false, aStop, aPath, aLeaf, aMerge, aSort, aGateway);
        }

        private static T Resolve<T>(BusinessModel aModel, bool aForward, Func<List<ModelReference<BusinessModel>>, bool> aStop, List<ModelReference<BusinessModel>> aPath,
            Func<List<ModelReference<BusinessModel>>, T> aLeaf, Action<T, T> aMerge, Func<IEnumerable<Connection>, List<Connection>> aSort,
            Func<BusinessModel, List<ModelReference<BusinessModel>>, T, bool> aGateway)
        {
            if (aModel == null || (aPath != null && aPath.Any(r => r.Id == aModel.Id)))
            {
                return default(T);
            }
            List<ModelReference<BusinessModel>> path = new List<ModelReference<BusinessModel>>(aPath ?? Enumerable.Empty<ModelReference<BusinessModel>>());
            path.Add(new ModelReference<BusinessModel>(aModel));
            if (aStop(path))
            {
                return aLeaf(path);
            }
            T result = default(T);
            if (aGateway != null && typeof(T).GetConstructor(Type.EmptyTypes) != null)
            {
                T results = Activator.CreateInstance<T>();
                if (aGateway(aModel, path, results))
                {
                    result = results;
                }
            }
            foreach (BusinessModel next in Next(aModel, aForward, aPath, aSort))
            {
                T branch = Resolve(next, aForward, aStop, path, aLeaf, aMerge, aSort, aGateway);
                if (branch == null)
                {
                    continue;
                }
                if (result == null)
                {
                    result = branch;
                }
                else
                {
                    aMerge(result, branch);
                }
            }
            return result;
        }

        /// <summary>Downstream: connection -> target pin; input pin -> its node; output pin -> its outgoing connections;
        /// node -> the inner connections of the input pin it was entered by, else its output pins (upstream mirrored).</summary>
        private static IEnumerable<BusinessModel> Next(BusinessModel aModel, bool aForward, List<ModelReference<BusinessModel>> aPathBefore,
            Func<IEnumerable<Connection>, List<Connection>> aSort)
        {
            Connection connection = aModel as Connection;
            if (connection != null)
            {
                return new BusinessModel[] { (aForward ? connection.TargetPin : connection.SourcePin).Model };
            }
            Pin pin = aModel as Pin;
            if (pin != null)
            {
                if (pin.PinType == (aForward ? PinType.Input : PinType.Output))
                {
                    return pin.Parent is BusinessModel ? new[] { (BusinessModel)pin.Parent } : new BusinessModel[0];
                }
                return Connections(pin, aForward, aSort);
            }
            ConnectableModel node = aModel as ConnectableModel;
            if (node == null)
            {
                return new BusinessModel[0];
            }
            Pin entry = aPathBefore != null && aPathBefore.Count > 0 ? aPathBefore[aPathBefore.Count - 1].Model as Pin : null;
            if (entry != null && entry.Parent == node)
            {
                List<Connection> inner = Connections(entry, aForward, aSort);
                if (inner.Count > 0)
                {
                    return inner;
                }
            }
            return aForward ? node.OutputPins.ToList() : node.InputPins.ToList();
        }

        private static List<Connection> Connections(Pin aPin, bool aForward, Func<IEnumerable<Connection>, List<Connection>> aSort)
        {
            List<Connection> connections = GetConnections(aPin, aForward ? Directions.Output : Directions.Input);
            return aSort != null && connections.Count > 1 ? aSort(connections) : connections;
        }
    }
}
