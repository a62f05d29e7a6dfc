using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;

namespace ZenreLio.Story
{
    public static class CJump
    {

        #region Properties

        /// <summary>
        /// Target of the jump (BusinessModel)
        /// </summary>
        public const string TargetProperty = "Target";
        /// <summary>
        /// Target Pin (Pin)
        /// </summary>
        public const string TargetPinReferenceProperty = "TargetPinReference";
        /// <summary>
        /// Indicates if the target pin is living (TargetPinAlive) (Boolean)
        /// </summary>
        public const string TargetPinAliveProperty = "TargetPinAlive";
        /// <summary>
        /// Target pin label (String)
        /// </summary>
        public const string TargetPinLabelProperty = "TargetPinLabel";
        #endregion

        /// <summary>
        /// Each value is used as an index into JumpInterfaceSchema.Properties, so the numbers must
        /// keep matching the schema's property order.
        /// </summary>
        public enum Properties
        {
            Target = 1,
            TargetPinReference = 2,
        }

        public static PropertySchema GetProperty(BaseModel aModel, CJump.Properties aProperty)
        {
            var schemaAccess = aModel as ICJump;
            // Returns null when aModel is null or does not implement ICJump.
            return schemaAccess?.JumpInterfaceSchema.Properties[(int)aProperty];
        }
    }
}
