/*
 * Defines an empty conversion placeholder model whose only members return its single cached type
 * info, once per instance and once statically, both marked with TransientModelProperty.
 */
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.General.ModelCustomization.VersionConverters
{
    public class FeatureBlueprintAttachedModelDummy : ConversionModelDummy
    {
        #region TypeInfo

        /// <summary>
        /// Looked up once for the type and returned by both properties below.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(FeatureBlueprintAttachedModelDummy));
        [TransientModelProperty]
        public override TypeInfo TypeInfo
        {
            get { return sTypeInfo; }
        }

        [TransientModelProperty]
        public new static TypeInfo StaticTypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

        #endregion
    }
}
