// Replacement of the maker's framework, written from this project's callers.
using System;
using Elravo.ModelFramework.Custodian;

namespace Elravo.ModelFramework
{
    /// <summary>Creates models: parent set, creation custodians asked, init run.</summary>
    public static class ModelGenerator
    {
        public static T Make<T>() where T : BaseModel
        {
            return Make<T>(null, null);
        }

        public static T Make<T>(object aParent) where T : BaseModel
        {
            return Make<T>(aParent, null);
        }

        public static T Make<T>(object aParent, Action<T> aInit) where T : BaseModel
        {
            using (Custodians.Instance.PushState(CustodianStates.CreatingModel))
            {
                T vModel = (T)Activator.CreateInstance(typeof(T), true);
                if (aParent is HierarchicalModel vParent && vModel is HierarchicalModel vChild)
                {
                    vChild.Parent = vParent;
                }
                Custodians.Instance.CreateCandidate(vModel, aParent as IModelBase);
                aInit?.Invoke(vModel);
                return vModel;
            }
        }

        public static T MakeAndActivate<T>(object aParent, Action<T> aInit, Action<T> aAttach) where T : BaseModel
        {
            T vModel = Make(aParent, aInit);
            aAttach?.Invoke(vModel);
            Custodians.Instance.ActivateModel(vModel);
            return vModel;
        }
    }
}
