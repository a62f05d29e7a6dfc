// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Linq;
using System.Reflection;
using Elravo.ModelFramework.Custodian;
using Elravo.Tools.StaticUtils;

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
                CreateDependencies(vModel);
                return vModel;
            }
        }

        /// <summary>A model dependency property declared with its constraint attributes gets its (empty) dependency, unless the init set one.</summary>
        private static void CreateDependencies(BaseModel aModel)
        {
            foreach (PropertyInfo vProperty in aModel.GetType().GetProperties().Where(aP => aP.PropertyType == typeof(ModelDependency) && aP.CanWrite && aP.IsDefined(typeof(ModelDependencyConstraintAttributeBase), true)))
            {
                Type[] vTypes = vProperty.GetCustomAttributes<ModelDependencyTypeConstraintAttribute>(true).FirstOrDefault()?.Types;
                if (vProperty.GetValue(aModel) == null && aModel is IBusinessModel vParent)
                {
                    vProperty.SetValue(aModel, ModelDependencyCustodian.CreateModelDependency(vParent, vTypes?.Length == 1 ? TypeInfoManager.GetTypeInfo(vTypes[0]) : BaseModel.StaticTypeInfo, null));
                }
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
