/*
 * SectionSettings is a model holding one integer, Ordering, which positions one child inside the
 * holder that keeps it in its SectionSettings dictionary. Writes pass the old and new value to
 * Custodians.Instance.SettingValue with a delegate that stores the field, and type and schema data
 * sit in static fields shared by all instances.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Notes
{
    /// <summary>
    /// Settings of one child inside a document (or another settings holder), stored in the holder's SectionSettings dictionary.
    /// </summary>
    [ClassId(98)]
    public class SectionSettings : BusinessModel, ICSectionSettingsModel
    {
        /// <summary>
        /// Starts at 0; nothing here keeps values unique or non-negative, so two children may share
        /// an ordering.
        /// </summary>
        private int mOrdering;

        /// <summary>Position of the child in the document.</summary>
        public int Ordering
        {
            get
            {
                return mOrdering;
            }
            set
            {
                Custodians.Instance.SettingValue(this, "Ordering", mOrdering, value, (aVal) => mOrdering = aVal);
            }
        }

        #region Type Information

        [TransientModelProperty]
        public override TypeInfo TypeInfo
        {
            get { return sTypeInfo; }
        }

        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo
        {
            get { return sTypeInfo; }
        }

        [TransientModelProperty]
        public override IClassSchema ClassSchema
        {
            get { return sClassSchema; }
        }

        [TransientModelProperty]
        public IInterfaceSchema SectionSettingsModelInterfaceSchema
        {
            get { return sSectionSettingsModelInterfaceSchema; }
        }

        /// <summary>
        /// Looked up once for the type and returned by both TypeInfo accessors.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(SectionSettings));
        private static IClassSchema sClassSchema = null;
        private static IInterfaceSchema sSectionSettingsModelInterfaceSchema = null;

        #endregion
    }
}
