// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Elravo.ModelFramework.Custodian;
using Elravo.Tools.StaticUtils;
using TypeInfo = Elravo.Tools.StaticUtils.TypeInfo;

namespace Elravo.ModelFramework
{
    /// <summary>Owned reference to another model plus cached values of the target (shown when the target is gone).</summary>
    public class ModelDependency : BusinessModel
    {
        private ModelReference<BaseModel> mCurrentModel = new ModelReference<BaseModel>();
        private TypeInfo mTargetType = BaseModel.StaticTypeInfo;
        private readonly Dictionary<string, ModelDependencyConstraint> mConstraints = new Dictionary<string, ModelDependencyConstraint>();

        public ModelReference<BaseModel> CurrentModel
        {
            get { return mCurrentModel; }
            set
            {
                Custodians.Instance.SettingValue(this, "CurrentModel", mCurrentModel, value ?? new ModelReference<BaseModel>(), aVal =>
                {
                    mCurrentModel = aVal;
                    MatchConstraints();
                });
            }
        }

        /// <summary>Type the target must have.</summary>
        public TypeInfo TargetType
        {
            get { return mTargetType; }
            set { Custodians.Instance.SettingValue(this, "TargetType", mTargetType, value, aVal => mTargetType = aVal); }
        }

        public IDictionary<string, ModelDependencyConstraint> Constraints
        {
            get { return mConstraints; }
        }

        public bool IsCurrentModelValid
        {
            get
            {
                BaseModel vTarget = mCurrentModel.Model;
                return vTarget != null && mCurrentModel.IsAlive && (mTargetType == null || mTargetType.DotNetType.IsInstanceOfType(vTarget));
            }
        }

        /// <summary>Copies the target's current values into the constraints named by their keys.</summary>
        internal void MatchConstraints()
        {
            BaseModel vTarget = mCurrentModel.Model;
            if (vTarget == null || !mCurrentModel.IsAlive)
            {
                return;
            }
            foreach (KeyValuePair<string, ModelDependencyConstraint> vEntry in mConstraints.ToList())
            {
                ModelDependencyConstraint vConstraint = vEntry.Value ?? (mConstraints[vEntry.Key] = new ModelDependencyConstraint { Name = vEntry.Key });
                vConstraint.Value = GetConstraintValue(vTarget, vEntry.Key);
            }
        }

        private static object GetConstraintValue(BaseModel aTarget, string aKey)
        {
            switch (aKey)
            {
                case "Type":
                    return aTarget.TypeInfo;
                case "DisplayNameMultiLanguageText":
                    return aTarget.DisplayName;
                default:
                    PropertyInfo vProperty = aTarget.GetType().GetProperties().FirstOrDefault(aP => aP.Name == aKey && aP.GetIndexParameters().Length == 0);
                    return vProperty?.GetValue(aTarget);
            }
        }
    }

    public class ModelDependencyConstraint
    {
        public string Name { get; set; }
        public object Value { get; set; }

        public ModelDependencyConstraint Clone()
        {
            return new ModelDependencyConstraint { Name = Name, Value = Value };
        }
    }

    /// <summary>Constraint on the models a dependency property may point to.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public abstract class ModelDependencyConstraintAttributeBase : Attribute
    {
        public string Filter { get; protected set; }

        /// <summary>True when aCandidate may become the target; the base puts no constraint.</summary>
        public virtual bool EvaluateCurrentModelCandidate(BusinessModel aParent, string aParentPropertyName, ModelDependency aDependency, IBaseModelBase aCandidate)
        {
            return true;
        }

        /// <summary>True when the dependency's current target fits.</summary>
        public virtual bool EvaluateModelDependency(ModelDependency aDependency)
        {
            return EvaluateCurrentModelCandidate(aDependency.Parent as BusinessModel, aDependency.ParentPropertyName, aDependency, aDependency.CurrentModel.Model);
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class ModelDependencyTypeConstraintAttribute : ModelDependencyConstraintAttributeBase
    {
        public ModelDependencyTypeConstraintAttribute(params Type[] aTypes)
        {
            Types = aTypes ?? new Type[0];
        }

        public Type[] Types { get; private set; }

        public override bool EvaluateCurrentModelCandidate(BusinessModel aParent, string aParentPropertyName, ModelDependency aDependency, IBaseModelBase aCandidate)
        {
            return ModelDependencyAttributesHelper.EvaluateCurrentModelCandidate(Types.Select(TypeInfoManager.GetTypeInfo), aCandidate);
        }
    }

    public static class ModelDependencyAttributesHelper
    {
        /// <summary>The candidate's type is one of the allowed types (or derives from one).</summary>
        public static bool EvaluateCurrentModelCandidate(IEnumerable<TypeInfo> aAllowedTypes, IBaseModelBase aCandidate)
        {
            return aCandidate != null && aAllowedTypes != null && aAllowedTypes.Any(aT => aT != null && aT.DotNetType.IsInstanceOfType(aCandidate));
        }

        public static bool EvaluateModelDependency(IEnumerable<TypeInfo> aAllowedTypes, ModelDependency aDependency)
        {
            return aDependency != null && EvaluateCurrentModelCandidate(aAllowedTypes, aDependency.CurrentModel.Model);
        }
    }

    /// <summary>Marks a list property whose elements are kept unique.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class UniqueElementsListAttribute : Attribute
    {
    }
}
