/*
 * Declares a transient trait value model with a fixed identity and no stored data, plus a
 * companion class that numbers its one property. Every instance passes the same Guid-derived id to
 * the TraitValue base, and Value returns a constant rather than reading any field. All schema and
 * type lookups read static fields, so every instance shares them.
 */
namespace ZenreLio.General.ModelCustomization {
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Attributes;
    using ZenreLio.General.ModelCustomization;
    using System;
    using Elravo.ModelFramework.Schema;
    using ZenreLio.Schema;
    using Elravo.Tools.IDs;
    using Elravo.Tools.StaticUtils;
    
    [TransientModel()]
    [global::Elravo.ModelFramework.Schema.ClassId(((ushort)(148)))]
    public class QueryReferenceStripTraitValue : global::ZenreLio.General.ModelCustomization.TraitValue, global::ZenreLio.General.ModelCustomization.IQueryReferenceStripTraitValue {
        
        /// <summary>
        /// Built once from a constant Guid and handed to the base by the constructor, so all
        /// instances of this class carry this same id.
        /// </summary>
        public static readonly ulong sId = InstanceIdManager.CreateFixedId(new System.Guid("{7853C1A5-B6B5-419A-B109-2F132187DFBD}"));
        
        private static IClassSchema sClassSchema = null;
        
        private static IInterfaceSchema sQueryReferenceStripTraitValueInterfaceSchema = null;

        /// <summary>
        /// Resolved once when the type initializes, and returned by both the instance TypeInfo
        /// property and the static StaticTypeInfo property.
        /// </summary>
        private static readonly global::Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = global::Elravo.Tools.StaticUtils.TypeInfoManager.GetTypeInfo(typeof(QueryReferenceStripTraitValue));
        
        public QueryReferenceStripTraitValue() : 
                base(sId) {
        }
        
        public string Value {
            get {
                return "";
            }
        }
        
        [TransientModelProperty()]
        public override global::Elravo.ModelFramework.Schema.IClassSchema ClassSchema {
            get {
                return sClassSchema;
            }
        }

        [TransientModelProperty()]
        public IInterfaceSchema QueryReferenceStripTraitValueInterfaceSchema {
            get {
                return sQueryReferenceStripTraitValueInterfaceSchema;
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

    public class CQueryReferenceStripTraitValue {

        public enum Properties {

            /// <summary>
            /// Numbered from 1; the sibling collection class uses such numbers as indexes into an
            /// interface schema's Properties list.
            /// </summary>
            Value = 1,
        }
    }
}
