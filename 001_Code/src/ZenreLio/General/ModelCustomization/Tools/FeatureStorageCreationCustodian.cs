using System.Collections.Generic;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Gives every newly generated customizable model its feature storage (models from older files get theirs from the version converters).
    /// </summary>
    [Custodian(typeof(IModelWithFeatureStorage))]
    public class FeatureStorageCreationCustodian : CustodianBase, ICustodianCreateCandidate
    {
        public FeatureStorageCreationCustodian()
        {
            WorkingModes = new List<CustodianModes> { CustodianModes.Default };
            // Skipped while loading and cloning, so loaded models keep the storage from the
            // version converters and clones keep their own.
            SkippedStates = new List<CustodianStates> { CustodianStates.Loading, CustodianStates.Cloning };
        }

        public void CreateCandidate(object aTargetObject, IModelBase aParent)
        {
            IModelWithFeatureStorage model = aTargetObject as IModelWithFeatureStorage;
            // An existing storage is never replaced.
            if (model != null && model.FeatureStorage == null)
            {
                model.FeatureStorage = ModelGenerator.Make<FeatureStorage>();
            }
        }
    }
}
