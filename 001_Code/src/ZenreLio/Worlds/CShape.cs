/*
 * Looks up shape property schemas: GetProperty treats the model as ICShape and indexes its shape
 * schema's property list by the enum value, returning null for models without that interface; the
 * constants spell the same property names as strings.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Impl;
using Elravo.ModelFramework.Utils;
using Elravo.Unity.Interfaces;
    
namespace ZenreLio.Worlds
{        
    public class CShape
    {
        public enum Properties
        {
            /// <summary>
            /// Values run from 1, so PivotX is 2 and AutoPivot 5; GetProperty uses these numbers
            /// directly as list indexes.
            /// </summary>
            Vertices = 1,
            PivotX,
            PivotY,
            ShapeType,
            AutoPivot,
        }
            
        public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
        {
            var interfacedModel = aModel as ICShape;
            return interfacedModel == null ? null : interfacedModel.ShapeInterfaceSchema.Properties[(int)aProperty];
        }
        
              
        
        

        #region Property Field Names
        
            
        /// <summary>
        /// Each constant's text equals its enum member's name.
        /// </summary>
        public const string VerticesProperty = "Vertices";
            
        public const string PivotXProperty = "PivotX";
            
        public const string PivotYProperty = "PivotY";
            
        public const string ShapeTypeProperty = "ShapeType";
            
        public const string AutoPivotProperty = "AutoPivot";
            
        #endregion
                

    }
}
