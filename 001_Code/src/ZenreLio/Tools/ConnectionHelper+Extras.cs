/*
 * Walks the flow graph from a pin or model along its connections to collect the paths that lead to
 * stopping models, used to show where a pin's branches go. Connections are first ordered by the
 * vertical centre of the model at their far end, then each one is handed to ConnectionHelper's
 * generic path resolvers with a stop predicate, a result builder and a merge step. Jumps add extra
 * edges: forward, a jump continues at its target pin; backward, a pin also gathers the inputs of
 * every jump that targets it, found through the referencing cache. GetSuccessors and
 * GetPredecessors reuse the same resolvers only to fill a visited set under a depth limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Utils;
using ZenreLio.Story;
using ZenreLio.Tools;
using ZalreZo;
using Elravo.Wpf.Framework.Graph;

namespace ZenreLio.Tools
{
	/// <summary>
	/// Connection/branch visualization logic
	/// </summary>
	public static class ConnectionHelperEx
	{
		public static List<Connection> GetSortedConnectionList(IEnumerable<Connection> aSource, PinType aPinType)
		{
			// Sorts a copy, so the caller's sequence keeps its order; models higher up, with a
			// smaller centre Y, come first.
			List<Connection> result = aSource.ToList();
			result.Sort((aLeft, aRight) =>
			{
				// Expects each connection's pin at aPinType to be a Pin whose parent is a
				// ConnectableModel.
				ConnectableModel leftContainerModel = ( aLeft.GetPin(aPinType) as Pin ).Parent as ConnectableModel;
				ConnectableModel rightContainerModel = ( aRight.GetPin(aPinType) as Pin ).Parent as ConnectableModel;

				System.Windows.Point leftContainerLocation = leftContainerModel.GetCenter();
				System.Windows.Point rightContainerLocation = rightContainerModel.GetCenter();
				// Only Y is compared, so models at equal height keep no guaranteed order, as
				// List.Sort is not stable.
				return leftContainerLocation.Y.CompareTo(rightContainerLocation.Y);
			});
			return result;
		}


		public static List<List<ModelReference<BusinessModel>>> ResolvePathsForward(
			BusinessModel aStartModel, 
			Predicate<BusinessModel> aTerminatePredicate)
		{
			// Starts with no prior path; the private overload passes a path on when it crosses a
			// jump.
			return ResolvePathsForward(aStartModel, aTerminatePredicate, null);
		}

		public static List<List<ModelReference<BusinessModel>>> ResolvePathsBackward(
			BusinessModel aStartModel,
			Predicate<BusinessModel> aTerminatePredicate )
		{
			return ResolvePathsBackward(aStartModel, aTerminatePredicate, null);
		}

		/// <summary>
		/// One resolved branch: the connection it leaves through, the path it reached (null when
		/// the resolver returned null for that connection), and its running position among the
		/// targets of one iterator call.
		/// </summary>
		public class ConnectionTarget
		{
			/// <summary>
			/// The connection that was used to reach the target in the linked connection list
			/// </summary>
			public Connection Connection;
			/// <summary>
			/// Gives the terminator closure for a multipath from the given pin
			/// </summary>
			public List<ModelReference<BusinessModel>> Path;
			/// <summary>
			/// The index of the connection
			/// </summary>
			public int Index;
		}

		public static IEnumerable<ConnectionTarget> GetConnectionTargetsForwardIterator(IEnumerable<Connection> aConnections, Predicate<BusinessModel> aTerminatePredicate)
		{
			// The two-argument public ResolvePathsForward is the resolver, and each Connection is
			// handed to it as the start model.
			return GetConnectionTargetsIterator(aConnections, aTerminatePredicate, ResolvePathsForward);
		}

		public static IEnumerable<ConnectionTarget> GetConnectionTargetsBackwardIterator(IEnumerable<Connection> aConnections, Predicate<BusinessModel> aTerminatePredicate)
		{
			return GetConnectionTargetsIterator(aConnections, aTerminatePredicate, ResolvePathsBackward);
		}

		public static List<ConnectionTarget> ResolvePin(Pin aPin, bool aIncludeLeafs = false)
		{
			PinType pinType = aPin.PinType;

			List<ConnectionTarget> branches = new List<ConnectionTarget>();
			// The nogatewaypinpreview command-line switch turns the preview off, giving an empty
			// list rather than null.
			if (CommandLineParams.HasSwitch("nogatewaypinpreview"))
				return branches;

			// An input pin is traced backward through the connections arriving at it, sorted by
			// the position of their output ends; any other pin is traced forward.
			if (pinType == PinType.Input)
			{
				List<Connection> connections = aPin.GetConnections(ConnectionHelper.Directions.Output);
				connections = GetSortedConnectionList(connections, PinType.Output);

				// With aIncludeLeafs, paths also stop at Condition and Outcome models, not only at
				// flow fragments and dialogs.
				branches.AddRange(aIncludeLeafs ? GetConnectionTargetsBackwardIterator(connections, IsPinResolvingTerminalWithLeafs) : 
												  GetConnectionTargetsBackwardIterator(connections, IsPinResolvingTerminal));

				// A jump targeting this pin acts as another incoming edge, so connections feeding
				// the jump's first input pin are traced backward too; each AddRange runs a fresh
				// iterator, so Index restarts at 0 for each jump's group.
				foreach (Jump jump in GetReferencingJumpsIterator(aPin))
				{
					connections = jump.InputPins[0].GetConnections(ConnectionHelper.Directions.Output);
					connections = GetSortedConnectionList(connections, PinType.Output);
					branches.AddRange(aIncludeLeafs ? GetConnectionTargetsBackwardIterator(connections, IsPinResolvingTerminalWithLeafs) :
													  GetConnectionTargetsBackwardIterator(connections, IsPinResolvingTerminal));
				}
			}
			else
			{
				List<Connection> connections = aPin.GetConnections(ConnectionHelper.Directions.Input);
				connections = GetSortedConnectionList(connections, PinType.Input);
				branches.AddRange(aIncludeLeafs ? GetConnectionTargetsForwardIterator(connections, IsPinResolvingTerminalWithLeafs) :
												  GetConnectionTargetsForwardIterator(connections, IsPinResolvingTerminal));
			}

			return branches;
		}

		public static IEnumerable<Jump> GetReferencingJumpsIterator(Pin aPin)
		{
			// The lookup is by the pin's parent model, so the guids are snapshotted and then
			// filtered to dependencies owned by a Jump whose target is this exact pin.
			List<ulong> referencingGuids = ReferencingCache.ReferencingCacheManager.GetReferencingModelGuids((BusinessModel)aPin.Parent, ReferencingCache.ReferencingCacheType.FULL).ToList();
			foreach (ulong referencingModelGuid in referencingGuids)
			{
				ModelDependency dependency = ModelRepository.Instance.GetModel(referencingModelGuid) as ModelDependency;
				if (dependency != null)
				{
					Jump jump = dependency.Parent as Jump;
					if (jump != null && jump.TargetPinReference.Id == aPin.Id)
					{
						yield return jump;
					}
				}
			}
		}

		public static HashSet<BusinessModel> GetSuccessors(BusinessModel aStartModel, int aDepthLimit, Predicate<BusinessModel> aTerminatePredicate )
		{
			HashSet<BusinessModel> visited = new HashSet<BusinessModel>();


			// The result builder returns null and the merge does nothing, so the traversal runs
			// only for the predicate's side effect of filling visited.
			ConnectionHelper.ResolvePathsForward<object>(
				aStartModel,
				p =>
				{
					// A path holding more than aDepthLimit entries stops before its last model is
					// recorded; with a limit of 2, a path reaching a third entry ends without
					// adding that model.
					if (p.Count > aDepthLimit)
						return true;
					BusinessModel model = p[p.Count - 1].Model;
					// Stopping models are neither recorded nor walked past.
					if (aTerminatePredicate != null && aTerminatePredicate(model))
						return true;

					// A model already seen ends the path, so cycles and shared descendants are
					// walked once; the first path to reach a model claims it.
					if (visited.Contains(model))
						return true;
					else
						visited.Add(model);
					return false;
				},
				null, 
				p => null,
				(p1, p2) => { },
				null,
				null);
			return visited;
		}

		public static HashSet<BusinessModel> GetPredecessors(BusinessModel aStartModel, int aDepthLimit, Predicate<BusinessModel> aTerminatePredicate)
		{
			HashSet<BusinessModel> visited = new HashSet<BusinessModel>();

			// Mirrors GetSuccessors over incoming connections, with the same depth, stop and
			// visited rules.
			ConnectionHelper.ResolvePathsBackward<object>(
				aStartModel,
				p =>
				{
					if (p.Count > aDepthLimit)
						return true;
					BusinessModel model = p[p.Count - 1].Model;
					if (aTerminatePredicate != null && aTerminatePredicate(model))
						return true;

					if (visited.Contains(model))
						return true;
					else
						visited.Add(model);
					return false;
				},
				null,
				p => null,
				(p1, p2) => { },
				null,
				null);
			return visited;
		}

		private static bool IsPinResolvingTerminal(BusinessModel aModel)
		{
			// Flow fragments and dialogs end a branch path.
			return aModel is FlowFragment || aModel is Dialog || aModel is DialogFragment;
		}

		private static bool IsPinResolvingTerminalWithLeafs(BusinessModel aModel)
		{
			return aModel is FlowFragment || aModel is Dialog || aModel is DialogFragment || aModel is Condition || aModel is Outcome;
		}


		private static List<List<ModelReference<BusinessModel>>> ResolvePathsForward(BusinessModel aStartModel, Predicate<BusinessModel> aTerminatePredicate, List<ModelReference<BusinessModel>> aPath)
		{
			// A path ends when its last model matches aTerminatePredicate; a finished path becomes
			// a one-element result list, and results of sibling branches are merged by appending.
			return ConnectionHelper.ResolvePathsForward<List<List<ModelReference<BusinessModel>>>>(
				aStartModel,
				p => aTerminatePredicate( p[p.Count - 1].Model ),
				aPath,
				p => new List<List<ModelReference<BusinessModel>>>() { p },
				(p1,p2) => p1.AddRange(p2),
				// a slightly less copipasta prone way to handle with the sorting
				connList => GetSortedConnectionList(connList, PinType.Input),
				// Additional gateway rules forward connectionTargetIterator
				// go into target pin of the set target pin of the set jump
				(mdl, path, results) =>
				{
					// For a jump, resolving goes on from its target pin with the current path, and
					// true is returned for every jump, even one with no target pin set, where
					// nothing is added.
					Jump jump = mdl as Jump;
					if (jump != null)
					{
						Pin target = jump.TargetPinReference.Model;
						if (target != null)
						{
							var targetBranches = ResolvePathsForward(target, aTerminatePredicate, path);
							if (targetBranches != null)
								results.AddRange(targetBranches);
						}
						return true;
					}
					return false;
				}
				);
		}
		


		private static List<List<ModelReference<BusinessModel>>> ResolvePathsBackward(BusinessModel aStartModel, Predicate<BusinessModel> aTerminatePredicate, List<ModelReference<BusinessModel>> aPath)
		{
			return ConnectionHelper.ResolvePathsBackward<List<List<ModelReference<BusinessModel>>>>(
				aStartModel,
				p => aTerminatePredicate(p[p.Count - 1].Model),
				aPath,
				p => new List<List<ModelReference<BusinessModel>>>() { p },
				(p1, p2) => p1.AddRange(p2),
				// a slightly less copipasta prone way to handle with the sorting
				connList => GetSortedConnectionList(connList, PinType.Output),
				// Additional gateway rules forward connectionTargetIterator
				// go into the connections referencing the jump if the jump is referenced
				(mdl, path, results) =>
				{
					// For any pin, every jump targeting it contributes the incoming connections of
					// its first input pin, each traced backward with the current path; true is
					// returned for every pin, even one with no referencing jumps.
					Pin pin = mdl as Pin;

					if (pin != null)
					{
						foreach (var referencingJump in GetReferencingJumpsIterator(pin))
						{
							foreach (var connection in GetSortedConnectionList(referencingJump.InputPins[0].GetConnections(ConnectionHelper.Directions.Output), PinType.Output))
							{
								// The connection itself is the start model of the recursive call.
								List<List<ModelReference<BusinessModel>>> targetBranches = ResolvePathsBackward(connection, aTerminatePredicate, path);
								if (targetBranches != null)
									results.AddRange(targetBranches);
							}
						}
						return true;
					}
					return false;
				}
				);
		}

		/// <summary>
		/// Goes through each connection and resolves the path for it and does index tracking
		/// </summary>
		/// <param name="aConnections"></param>
		/// <param name="aTerminatePredicate"></param>
		/// <param name="aResolver">this is the function to resolve a path</param>
		/// <returns></returns>
		private static IEnumerable<ConnectionTarget> GetConnectionTargetsIterator(IEnumerable<Connection> aConnections, Predicate<BusinessModel> aTerminatePredicate, Func<BusinessModel, Predicate<BusinessModel>, List<List<ModelReference<BusinessModel>>>> aResolver)
		{
			// counter numbers the produced targets, not the connections: if the first connection
			// yields two paths and the second yields null, the indices are 0, 1 and 2.
			int counter = 0;

			foreach (var connection in aConnections)
			{
				var branches = aResolver(connection, aTerminatePredicate);

				if (branches != null)
				{
					foreach (var branch in branches)
						yield return new ConnectionTarget()
						{
							Connection = connection,
							Path = branch,
							Index = counter++
						};
				}
				else
					yield return new ConnectionTarget()
					{
						Connection = connection,
						Index = counter++
					};
			}
		}
	}
}
