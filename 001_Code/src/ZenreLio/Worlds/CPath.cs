/*
 * Looks up path property schemas: GetProperty treats the model as ICPath and indexes its path
 * schema's property list by the enum value, returning null for models without that interface.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Impl;
using Elravo.ModelFramework.Utils;
using Elravo.Unity.Interfaces;
    
namespace ZenreLio.Worlds
{        
    public class CPath
    {
        public enum Properties
        {
            /// <summary>
            /// Numbering starts at 1, so EndCap is 2 and LineWidth 3, each used directly as a
            /// property list index.
            /// </summary>
            StartCap = 1,
            EndCap,
            LineWidth,
        }
            
        public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
        {
            var interfacedModel = aModel as ICPath;
            return interfacedModel == null ? null : interfacedModel.PathInterfaceSchema.Properties[(int)aProperty];
        }
        
              
        
        

        #region Property Field Names
        
            
        public const string StartCapProperty = "StartCap";
            
        public const string EndCapProperty = "EndCap";
            
        public const string LineWidthProperty = "LineWidth";
            
        #endregion
                

    }
}
