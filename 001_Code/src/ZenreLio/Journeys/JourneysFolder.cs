using System;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Journeys
{
    /// <summary>
    /// Represents the folder where all journeys are stored below. This instance must exist exactly once per project.
    /// </summary>
    [ClassId(68)]
    [ApiExposedProperty("Journeys", ignoreSet: true)]
    [Version(2)]
    public sealed class JourneysFolder : SystemFolder, IJourneysFolder
    {
        /// <summary>
        /// Matches the "Journeys" name in the ApiExposedProperty attribute on this class.
        /// </summary>
        public const string cTechnicalName = "Journeys";
        // ReSharper disable once InconsistentNaming
        public static readonly string JourneysFolderSystemName = "ELRAVO_journeysFolder";
        /// <summary>
        /// Built from a constant Guid, so the folder receives the same id in every project and
        /// every session.
        /// </summary>
        public static readonly UInt64 sId = InstanceIdManager.CreateFixedId(new Guid("{C70EA6E2-DEF2-4CB6-9505-0B81F70FDC29}"));
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(JourneysFolder));
        private static IClassSchema sClassSchema;

        /// <summary>
        /// Every instance is created with the same fixed id and system name. This matches the rule
        /// that one folder exists per project.
        /// </summary>
        public JourneysFolder() : base(sId, JourneysFolderSystemName) {
            // Nothing to do here.
        }

        /// <summary>
        /// Provides access to Class schema for generated C# classes.
        /// </summary>
        [TransientModelProperty]
        public override IClassSchema ClassSchema
        {
            get { return sClassSchema; }
        }

        /// <summary>
        /// Returns eventually overridden Type Info of instance.
        /// </summary>
        /// <returns>The TypeInfo of the instance.</returns>
        [TransientModelProperty]
        public override TypeInfo TypeInfo
        {
            get { return sTypeInfo; }
        }

        /// <summary>
        /// Returns eventually overridden Type Info of instance.
        /// </summary>
        /// <returns>The TypeInfo of the instance.</returns>
        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo
        {
            get { return sTypeInfo; }
        }
    }
}
