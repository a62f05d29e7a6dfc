/*
 * Declares contract 34 for one point in a journey. It holds references to its model and parent
 * model, its point type, the action that reached it and its index in the journey. It also has a
 * skip flag, settings, expression return values and the expression text.
 */
using ZalreZo.Data;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Journeys
{
    [InterfaceId(34)]
    public interface ICJourneyPoint : IContract
    {
        /// <summary>
        /// Property ids here start at 3, and no member of this interface uses ids 1 or 2.
        /// </summary>
        [PropertyId(3)]
        ObservableModelReferenceCachingDisplaynameAndType<BusinessModel> ModelReference { get; set; }

        [PropertyId(4)]
        ObservableModelReferenceCachingDisplaynameAndType<BusinessModel> ParentModelReference { get; set; }

        [PropertyId(5)]
        JourneyPointTypes JourneyPointType { get; set; }

        [PropertyId(6)]
        JourneyActionTypes ReachedByActionType { get; set; }

        [PropertyId(7)]
        int IdxInJourney { get; set; }

        [PropertyId(8)]
        bool SkippedAtCreation { get; set; }

        [PropertyId(9)]
        JourneyPointSettings JourneyPointSettings { get; set; }

        [PropertyId(10)]
        CustodianObservableDictionary<int, ElravoTuple<string, object>> ExpressionMethodReturnValues { get; set; }

        [PropertyId(11)]
        string OriginalExpression { get; set; }

        IInterfaceSchema JourneyPointInterfaceSchema { get; }
    }
}
