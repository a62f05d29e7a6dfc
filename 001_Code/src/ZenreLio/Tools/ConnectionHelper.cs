/*
 * Finds routes through a story diagram by walking connections forward or backward from a model
 * until a terminal model type is reached. The generic traversal on BusinessModel is fed delegates
 * that test the last element of a path, build and merge result lists, order branches by diagram
 * height, and treat jumps specially. Going forward, a Jump continues from its target pin; going
 * backward, a pin continues through the jumps that reference it. ResolvePin wraps the resulting
 * paths in ConnectionTarget records with a running index. GetSuccessors and GetPredecessors reuse
 * the same traversal only to collect the models they visit, within a depth limit.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Elravo.ModelFramework;
using Elravo.ModelFramework.ReferencingCache;
using Elravo.ModelFramework.Utils;
using ZenreLio.Story;
using Elravo.Wpf.Framework.Graph;
using ModelConnectionHelper = Elravo.ModelFramework.Utils.ConnectionHelper;

namespace ZenreLio.Tools
{
  public static class ConnectionHelper
  {
    /// <summary>
    /// One resolved route. A connection whose resolver returned null paths still yields a record,
    /// with Path left null.
    /// </summary>
    public class ConnectionTarget
    {
      /// <summary>
      /// The connection the traversal started from. Every path resolved from that connection
      /// carries the same value here.
      /// </summary>
      public Connection Connection;

      /// <summary>
      /// Model references along one resolved path, ending at the model that met the terminate
      /// predicate. This is null when the resolver returned no path list.
      /// </summary>
      public List<ModelReference<BusinessModel>> Path;

      /// <summary>
      /// Running count of records yielded by one GetConnectionTargetsIterator call. It is not the
      /// connection's position in the input.
      /// </summary>
      public int Index;
    }

    #region sort connections

    /// <summary>
    /// Returns a list of connections which got sorted. The pin at the given PinType should be first sorted at the y value.
    /// </summary>
    public static List<Connection> GetSortedConnectionList ( IEnumerable<Connection> aSource, PinType aPinType )
    {
      // The source is copied first, so the caller's sequence is never reordered.
      List<Connection> connList = aSource.ToList ();
      // Sorts ascending by the Y of each connected model's center, so the higher item in the
      // diagram comes first. For example, centers at Y 120 and 40 sort as 40, then 120. List.Sort
      // is unstable, so connections with equal Y may come out in any order.
      connList.Sort ( delegate ( Connection aLeft, Connection aRight )
                      {
                        // assume iteration along output pins, therefore outputpin is allways owned by a connectiable model
                        var leftConn = ModelConnectionHelper.GetPin ( aLeft, aPinType ).Parent as ConnectableModel;
                        // The pin picked by aPinType decides which end of the connection is
                        // compared. Forward resolution passes Input, which is the next model's
                        // side; backward resolution passes Output.
                        var rightConn = ModelConnectionHelper.GetPin ( aRight, aPinType ).Parent as ConnectableModel;

                        var leftCenter = DiagramItemHelper.GetCenter ( leftConn );
                        var rightCenter = DiagramItemHelper.GetCenter ( rightConn );

                        return leftCenter.Y.CompareTo ( rightCenter.Y );
                      } );

      return connList;
    }

    #endregion

    #region Resolvers

    public static List<List<ModelReference<BusinessModel>>> ResolvePathsForward ( BusinessModel aStartModel, Predicate<BusinessModel> aTerminatePredicate )
    {
      // Starts with a null path and lets the traversal begin the path at aStartModel.
      return ResolvePathsForward ( aStartModel, aTerminatePredicate, null );
    }

    public static List<List<ModelReference<BusinessModel>>> ResolvePathsBackward ( BusinessModel aStartModel, Predicate<BusinessModel> aTerminatePredicate )
    {
      // Starts with a null path and lets the traversal begin the path at aStartModel.
      return ResolvePathsBackward ( aStartModel, aTerminatePredicate, null );
    }

    private static List<List<ModelReference<BusinessModel>>> ResolvePathsForward ( BusinessModel aStartModel, Predicate<BusinessModel> aTerminatePredicate, List<ModelReference<BusinessModel>> aPath )
    {
      // The delegates, in order: stop when the last model in the path matches the predicate; the
      // initial path; wrap a finished path as a one-item result; append one result list to
      // another; order outgoing connections top to bottom; and handle Jump models.
      return aStartModel.ResolvePathsForward<List<List<ModelReference<BusinessModel>>>> (
        p => aTerminatePredicate ( p [ p.Count - 1 ].Model ),
        aPath,
        p => new List<List<ModelReference<BusinessModel>>> { p },
        ( p1, p2 ) => p1.AddRange ( p2 ),
        connList => GetSortedConnectionList ( connList, PinType.Input ),
        delegate ( BusinessModel mdl, List<ModelReference<BusinessModel>> path, List<List<ModelReference<BusinessModel>>> results )
        {
          // A Jump ends the diagram flow locally. Resolution recurses from its target pin and
          // carries the current path along, so the returned paths continue through the jump.
          var jump = mdl as Jump;
          if ( jump != null )
          {
            var targetPin = jump.TargetPinReference.Model;
            if ( targetPin != null )
            {
              var items = ResolvePathsForward ( targetPin, aTerminatePredicate, path );
              if ( items != null )
                results.AddRange ( items );
            }
            // Returns true for every Jump, even one with no target pin. A Jump without a target
            // contributes no paths.
            return true;
          }
          return false;
        } );
    }

    private static List<List<ModelReference<BusinessModel>>> ResolvePathsBackward ( BusinessModel aStartModel, Predicate<BusinessModel> aTerminatePredicate, List<ModelReference<BusinessModel>> aPath )
    {
      return aStartModel.ResolvePathsBackward<List<List<ModelReference<BusinessModel>>>> (
        p => aTerminatePredicate ( p [ p.Count - 1 ].Model ),
        aPath,
        p => new List<List<ModelReference<BusinessModel>>> { p },
        ( p1, p2 ) => p1.AddRange ( p2 ),
        connList => GetSortedConnectionList ( connList, PinType.Output ),
        delegate ( BusinessModel mdl, List<ModelReference<BusinessModel>> path, List<List<ModelReference<BusinessModel>>> results )
        {
          // Going backward, a pin may also be reached through jumps elsewhere that target it.
          // Those routes are added here.
          var pin = mdl as Pin;
          if ( pin != null )
          {
            // search jumps that reference this pin
            foreach ( var jump in GetReferencingJumpsIterator ( pin ) )
            {
              // Only the jump's first input pin is followed. The connections arriving at it are
              // walked backward, topmost first.
              var jumpPin = jump.InputPins[0];
              var jumpConnList = ModelConnectionHelper.GetConnections ( jumpPin, ModelConnectionHelper.Directions.Input );
              jumpConnList = GetSortedConnectionList ( jumpConnList, PinType.Output );

              foreach ( var conn in jumpConnList )
              {
                // Each incoming connection is resolved as its own start model, reusing the current
                // path.
                var items = ResolvePathsBackward ( conn, aTerminatePredicate, path );
                if ( items != null )
                  results.AddRange ( items );
              }
            }
            return true;
          }
          return false;
        } );
    }

    #endregion

    public static IEnumerable<ConnectionTarget> GetConnectionTargetsForwardIterator ( IEnumerable<Connection> aConnections, Predicate<BusinessModel> aTerminatePredicate )
    {
      return GetConnectionTargetsIterator ( aConnections, aTerminatePredicate, ResolvePathsForward );
    }

    public static IEnumerable<ConnectionTarget> GetConnectionTargetsBackwardIterator ( IEnumerable<Connection> aConnections, Predicate<BusinessModel> aTerminatePredicate )
    {
      return GetConnectionTargetsIterator ( aConnections, aTerminatePredicate, ResolvePathsBackward );
    }

    /// <summary>
    /// Returns a list of ConnectionTargetData for a pin.
    //  Connections and Paths are sorted by absolute y-position of the conncetionpoint.
    /// </summary>
    public static List<ConnectionTarget> ResolvePin ( Pin aPin, bool aIncludeLeafs = false )
    {
      // Input pins are resolved backward toward their sources. Any other pin type is resolved
      // forward toward its targets.
      var pinType = aPin.PinType;

      var retval = new List<ConnectionTarget> ();
      if ( pinType == PinType.Input )
      {
        var connections = ModelConnectionHelper.GetConnections ( aPin, ModelConnectionHelper.Directions.Input );

        // sort by the y-position of the target connection point in the diagram
        connections = GetSortedConnectionList ( connections, PinType.Output );

        // aIncludeLeafs widens the stop set with Condition and Outcome, so paths end at those
        // models as well.
        retval.AddRange ( aIncludeLeafs
                            ? GetConnectionTargetsBackwardIterator ( connections, IsPinResolvingTerminalWithLeafs )
                            : GetConnectionTargetsBackwardIterator ( connections, IsPinResolvingTerminal ) );

        // search jumps that reference this pin
        foreach ( var jump in GetReferencingJumpsIterator ( aPin ) )
        {
          var jumpPin = jump.InputPins[0];
          connections = ModelConnectionHelper.GetConnections ( jumpPin, ModelConnectionHelper.Directions.Input );

          // sort by the y-position of the target connection point in the diagram
          connections = GetSortedConnectionList ( connections, PinType.Output );

          retval.AddRange ( aIncludeLeafs
                              ? GetConnectionTargetsBackwardIterator ( connections, IsPinResolvingTerminalWithLeafs )
                              : GetConnectionTargetsBackwardIterator ( connections, IsPinResolvingTerminal ) );
        }
      }
      else
      {
        var connections = ModelConnectionHelper.GetConnections ( aPin, ModelConnectionHelper.Directions.Output );

        // sort by the y-position of the target connection point in the diagram
        connections = GetSortedConnectionList ( connections, PinType.Input );

        retval.AddRange ( aIncludeLeafs
                            ? GetConnectionTargetsForwardIterator ( connections, IsPinResolvingTerminalWithLeafs )
                            : GetConnectionTargetsForwardIterator ( connections, IsPinResolvingTerminal ) );
      }

      return retval;
    }

    public static IEnumerable<Jump> GetReferencingJumpsIterator ( Pin aPin )
    {
      // The cache is queried with the pin's parent and not the pin itself. Jump dependencies are
      // then narrowed by comparing the pin id. The cast throws if the parent is not a
      // BusinessModel.
      var pinParent = (BusinessModel)aPin.Parent;
      var refs = ReferencingCacheManager.GetReferencingModelGuids ( pinParent );
      // The referencing guids are copied into a list before iteration starts. Because this is an
      // iterator, nothing runs until the result is enumerated.
      foreach ( ulong guid in refs.ToList() )
      {
        // Guids that resolve to anything other than a ModelDependency are skipped.
        var modelDep = ModelRepository.Instance.GetModel ( guid ) as ModelDependency;
        if ( modelDep != null )
        {
          var jump = modelDep.Parent as Jump;
          if ( jump != null &&
               jump.TargetPinReference.Id == aPin.Id  )
          {
            yield return jump;
          }
        }
      }
    }

    #region GetSuccessors & GetPredecessors


    /// <summary>
    /// Collects models reachable forward. A model is not added if its path is longer than
    /// aDepthLimit or it matches aTerminatePredicate, and a model already seen is not expanded
    /// again.
    /// </summary>
    public static HashSet<BusinessModel> GetSuccessors ( BusinessModel aStartModel, int aDepthLimit, Predicate<BusinessModel> aTerminatePredicate )
    {
      var visited = new HashSet<BusinessModel> ();
      // The stop delegate carries all the logic and records each accepted model as a side effect.
      // The result factory returns null and the merger does nothing, so the traversal's own result
      // is discarded.
      aStartModel.ResolvePathsForward<object> ( p =>
                                                {
                                                  // With aDepthLimit 2, a path of three references
                                                  // stops here before its last model is looked at.
                                                  if ( p.Count > aDepthLimit )
                                                    return true;
                                                  var model = p [ p.Count - 1 ].Model;
                                                  if ( aTerminatePredicate != null && aTerminatePredicate ( model ) )
                                                    return true;
                                                  if ( visited.Contains ( model ) )
                                                    return true;
                                                  // The model is added only after all stop tests pass.
                                                  // Returning false lets the traversal continue past
                                                  // it.
                                                  visited.Add ( model );
                                                  return false;
                                                },
        null,
        p => null,
        ( p1, p2 ) => { } );
      return visited;
    }

    /// <summary>
    /// Mirror of GetSuccessors that walks incoming connections instead. The same depth, predicate
    /// and visited rules apply.
    /// </summary>
    public static HashSet<BusinessModel> GetPredecessors ( BusinessModel aStartModel, int aDepthLimit, Predicate<BusinessModel> aTerminatePredicate )
    {
      var visited = new HashSet<BusinessModel> ();
      aStartModel.ResolvePathsBackward<object> ( p =>
                                                 {
                                                   if ( p.Count > aDepthLimit )
                                                     return true;
                                                   var model = p [ p.Count - 1 ].Model;
                                                   if ( aTerminatePredicate != null && aTerminatePredicate ( model ) )
                                                     return true;
                                                   if ( visited.Contains ( model ) )
                                                     return true;
                                                   visited.Add ( model );
                                                   return false;
                                                 },
        null,
        p => null,
        ( p1, p2 ) => { } );
      return visited;
    }


    #endregion

    #region private methods

    /// <summary>
    /// Stop set used when leafs are excluded: flow fragments, dialogs and dialog fragments.
    /// </summary>
    private static bool IsPinResolvingTerminal ( BusinessModel aModel )
    {
      return aModel is FlowFragment ||
             aModel is Dialog ||
             aModel is DialogFragment;
    }

    private static bool IsPinResolvingTerminalWithLeafs ( BusinessModel aModel )
    {
      return aModel is FlowFragment ||
             aModel is Dialog ||
             aModel is DialogFragment ||
             aModel is Condition ||
             aModel is Outcome;
    }

    /// <summary>
    /// Runs aResolver on each connection, treating the connection itself as the start model. It
    /// yields one record per returned path, or one record with a null Path when the resolver
    /// returns null. An empty path list yields nothing. Example: connection A with two paths gives
    /// Index 0 and 1, then connection B with null paths gives Index 2.
    /// </summary>
    private static IEnumerable<ConnectionTarget> GetConnectionTargetsIterator ( IEnumerable<Connection> aConnections, Predicate<BusinessModel> aTerminatePredicate, Func<BusinessModel, Predicate<BusinessModel>, List<List<ModelReference<BusinessModel>>>> aResolver )
    {
      int index = 0;
      foreach ( var conn in aConnections )
      {
        var paths = aResolver ( conn, aTerminatePredicate );
        if ( paths != null )
        {
          foreach ( var path in paths )
          {
            yield return new ConnectionTarget
                         {
                             Connection = conn,
                             Path = path,
                             Index = index
                         };
            index++;
          }
        }
        else
        {
          yield return new ConnectionTarget
                       {
                           Connection = conn,
                           Index = index
                       };
          index++;
        }
      }
    }

    #endregion
  }
}
