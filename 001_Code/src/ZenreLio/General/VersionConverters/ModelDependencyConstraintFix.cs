/*
 * Adds a DisplayNameMultiLanguageText constraint to model dependencies from save files up to
 * version 40 that lack one. The constraint takes its value from the current model's display name,
 * and the base custodian conversion runs afterwards.
 */
namespace ZenreLio.General.VersionConverters
{
    using System;
    using System.Collections.Generic;
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Utils;
    using Elravo.ModelFramework.VersionConversion;

    [VersionConverter(typeof(ModelDependency))]
    public class ModelDependencyDisplayNameConstraintFix : PostLoadStandardVersionConverter
    {
        public override int MaxFromSaveFileVersion => 40;

        public override bool IsPersistencyRelevant => true;

        public override List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            Action act = null;
            var modelDep = (ModelDependency)aModel;
            // Checking the key first keeps Add from hitting a duplicate key on dependencies that
            // already carry the constraint.
            if (!modelDep.Constraints.ContainsKey("DisplayNameMultiLanguageText"))
            {
                if (act == null)
                {
                    act = () =>
                        {
                            var newConstraint = new ModelDependencyConstraint { Name = "DisplayNameMultiLanguageText" };
                            var currentModel = modelDep.CurrentModel.Model;
                            // When there is no current model, the constraint is still added, with
                            // no Value set.
                            if (currentModel != null)
                            {
                                newConstraint.Value = currentModel.GetDisplayName();
                            }

                            modelDep.Constraints.Add("DisplayNameMultiLanguageText", newConstraint);
                        };
                }

                ZalreZo.StaticUtils.DebugUtils.DoGracefully(act);
            }

            return base.CustodianConvert(aModel);
        }
    }
}
