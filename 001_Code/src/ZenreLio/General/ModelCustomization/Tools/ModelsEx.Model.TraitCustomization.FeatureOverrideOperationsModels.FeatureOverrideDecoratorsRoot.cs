/*
 * Defines a transient root model that owns a plain list of feature override decorators and
 * releases them on disposal. CreateNewId always returns the same Guid-derived id, and DisplayName
 * reads as empty and ignores assignments. The schema and type info come from static fields shared
 * by all instances.
 */
namespace ZenreLio.General.ModelCustomization.Tools
{
    using Elravo.ModelFramework;
    using ZenreLio.General.ModelCustomization.Tools;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;
    using Elravo.ModelFramework.Schema;
    using ZenreLio.Schema;
    using Elravo.Tools.IDs;
    using Elravo.Tools.StaticUtils;
    using Elravo.ModelFramework.Attributes;

    [global::Elravo.ModelFramework.Schema.ClassId(((ushort)(141)))]
    [TransientModel()]
    [OmitMacroOrderCreation()]
    public class FeatureOverrideDecoratorsRoot : BusinessModel, global::Elravo.ModelFramework.ITransientRoot {
        
        public static readonly ulong sId = InstanceIdManager.CreateFixedId(new System.Guid("{0A6799A9-5A52-448F-A69E-2FB73235FC46}"));
        
        private static readonly global::Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = global::Elravo.Tools.StaticUtils.TypeInfoManager.GetTypeInfo(typeof(FeatureOverrideDecoratorsRoot));

        private static IClassSchema sClassSchema = null;

        private readonly List<FeatureOverrideDecorator> mChildren = new List<FeatureOverrideDecorator>();

        /// <summary>
        /// Every call returns the fixed sId, so each instance of this root reports one and the same
        /// id.
        /// </summary>
        public override ulong CreateNewId() {
            return sId;
        }
        
        [TransientModelProperty()]
        public override string DisplayName {
            get {
                return string.Empty;
            }
            // Assignments are dropped, so the getter's value never changes.
            set {
            }
        }
        
        public List<FeatureOverrideDecorator> Children {
            get {
                return this.mChildren;
            }
        }
        
        public override void Dispose() {
            // Iterates a copy so that a child whose Dispose removes it from Children cannot break
            // the enumeration; the list is cleared afterwards in any case.
            foreach (FeatureOverrideDecorator lChild in Children.ToList()) {
                lChild.Dispose();
            }
            Children.Clear();
            base.Dispose();
        }
        
        [TransientModelProperty()]
        public override global::Elravo.ModelFramework.Schema.IClassSchema ClassSchema {
            get {
                return sClassSchema;
            }
        }

        [TransientModelProperty()]
        public override TypeInfo TypeInfo {
            get {
                return sTypeInfo;
            }
        }
        [TransientModelProperty()]
        public static TypeInfo StaticTypeInfo {
            get {
                return sTypeInfo;
            }
        }
    }
}
