/*
 * Version conversion for DiagramItemModel in two steps, 1 to 2 and then 2 to 3. The second step
 * records each converted model's Position, ZIndex and Size under the Guid held in its Parent
 * proxy. It publishes itself through a static Instance set in its constructor, so later conversion
 * code can read those values from Caches. That only works after an instance exists and its Convert
 * has run on the relevant models, and ClearCache discards what was recorded.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;
using System.Windows;
using Elravo.Wpf.Framework.Diagram.Model;

namespace ZenreLio.General.VersionConverters
{
    [VersionConverterBackward("0:WpfFramework:Elravo.Wpf.Framework.Diagram.Model::DiagramItemModel")]
    public class DiagramItemIncreaseVersion : DefaultVersionConverter
    {
        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return 2;
        }

        public override TypeInfo TargetType
        {
            get 
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Conversion placeholder type whose TypeInfo, fetched once for the type, is what the 2-to-3
    /// converter reports as TargetType.
    /// </summary>
    public class DiagramItemModelDummy : ConversionModelDummy
    {
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(DiagramItemModelDummy));

        [TransientModelProperty]
        public override TypeInfo TypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

    }

    [VersionConverterBackward("0:WpfFramework:Elravo.Wpf.Framework.Diagram.Model::DiagramItemModel")]
    public class CacheDiagramItemModelInfos : DefaultVersionConverter
    {
        /// <summary>
        /// Each constructor call overwrites this, so it holds the most recently created converter
        /// and stays null until one is built.
        /// </summary>
        public static CacheDiagramItemModelInfos Instance { get; set; }
        /// <summary>
        /// Keyed by the Guid from a converted model's Parent proxy; a later model carrying the same
        /// parent id replaces the earlier entry.
        /// </summary>
        private readonly Dictionary<Guid, Cache> mCaches = new Dictionary<Guid, Cache>();

        public class Cache
        {
            public Point Position { get; set; }
            public double ZIndex { get; set; }
            public Size Size { get; set; }
        }

        public CacheDiagramItemModelInfos()
        {
            Instance = this;
        }

        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 2;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return 3;
        }

        public override TypeInfo TargetType
        {
            get
            {
                return DiagramItemModelDummy.StaticTypeInfo;
            }
        }

        public override List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            List<Elravo.ModelFramework.Serialization.ProxyConversionInfo> lParentConversionInfos;
            // Values are recorded only when exactly one Parent proxy info exists; with none or
            // several, the model goes straight to the base conversion.
            if (aFromPropertyContainer.Proxy.TryGetProxyInfos(aModel, "Parent", out lParentConversionInfos) && lParentConversionInfos.Count==1)
            {
                var lParentId = (Guid)lParentConversionInfos[0].ProxyValue;
                var lCache = mCaches[lParentId] = new Cache();
                // The casts expect a WPF Point, a double and a Size; an old value of any other
                // type throws InvalidCastException.
                lCache.Position = (Point)aFromPropertyContainer.Properties["Position"].Value;
                lCache.ZIndex = (double)aFromPropertyContainer.Properties["ZIndex"].Value;
                lCache.Size = (Size)aFromPropertyContainer.Properties["Size"].Value;
            }
            return base.Convert(aModel, aFromPropertyContainer, aToPropertyContainer);
        }

        public override void ClearCache()
        {
            base.ClearCache();
            mCaches.Clear();
        }

        public Dictionary<Guid, Cache> Caches
        {
            get
            {
                return mCaches;
            }
        }
    }
}
