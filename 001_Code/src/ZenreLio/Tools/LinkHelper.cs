#region

using System;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Utils;

#endregion

namespace ZenreLio.Tools
{
    public class LinkHelper
    {
        /// <summary>
        /// resolves if aModel is a link and returns the target referenced by this link.
        /// </summary>
        /// <returns>returns either Link.Target if aModel is a Link or aModel if aModel no Link is.</returns>
        public static BusinessModel Resolve(BusinessModel aModel)
        {
            // Anything that is not a Link, null included, is returned unchanged.
            if (!(aModel is ZenreLio.General.Link))
            {
                return aModel;
            }

            // A null Target gives null, as does a target that is not a BusinessModel.
            return (aModel as ZenreLio.General.Link).Target?.CurrentModel.Model as BusinessModel;
        }

        /// <summary>
        /// Get displayname of link object
        /// </summary>
        public static string GetLinkDisplayName(ZenreLio.General.Link aLink)
        {
            // The name is taken in this order: the live target's display name, then the
            // DisplayNameMultiLanguageText constraint kept on the reference, then the invalid
            // caption. No target, or a target id of 0, gives the new caption. Any exception gives
            // an empty string.
            try
            {
                if (aLink.Target != null && aLink.Target.CurrentModel.Id != 0)
                {
                    if (aLink.Target.IsCurrentModelValid && aLink.Target.CurrentModel.IsAlive)
                    {
                        return aLink.Target.CurrentModel.BaseModel.GetDisplayName();
                    }

                    if (aLink.Target.Constraints.ContainsKey("DisplayNameMultiLanguageText") && aLink.Target.Constraints["DisplayNameMultiLanguageText"] != null && aLink.Target.Constraints["DisplayNameMultiLanguageText"].Value != null)
                    {
                        return aLink.Target.Constraints["DisplayNameMultiLanguageText"].Value.ToString();
                    }

                    return RootModel.Instance.TextRepository.LocalizeString("ZenreLio.General.Link.Invalid.Caption");
                }

                return RootModel.Instance.TextRepository.LocalizeString("ZenreLio.General.Link.New.Caption");
            }
            catch (Exception)
            {
            }

            return "";
        }
    }
}
