/*
 * Ties a model's feature override decorators to the lifetime of a disposable handle. The
 * constructor requests them from TraitManager and keeps a reference to the model by id. Dispose
 * hands the model that reference resolves to back to TraitManager for release.
 */
using System;
using Elravo.ModelFramework;
using ZalreZo.Manifests;
using System.Windows.Threading;

namespace ZenreLio.General.ModelCustomization.Tools
{
    public class DecoratorHandle : IDisposable
    {
        public DecoratorHandle(IModelWithFeatureStorage aModel)
        {
            Decorators = TraitManager.Instance.RequestFeatureOverrideDecorators(aModel);
            ModelRef = new ModelReference<DiagramItem>(aModel.Id);
        }

        public void Dispose()
        {
            Dispatcher lDispatcher = ApplicationManifest.GetUiDispatcher();
            // With no UI dispatcher, or when already on its thread, the release runs at once; from
            // another thread it is queued with BeginInvoke, so Dispose returns before the release
            // has happened.
            if (lDispatcher != null && !lDispatcher.CheckAccess())
            {
                lDispatcher.BeginInvoke(new Action(delegate()
                {
                    TraitManager.Instance.ReleaseFeatureOverrideDecorators((IModelWithFeatureStorage)ModelRef.Model);
                }));
            }
            else
            {
                TraitManager.Instance.ReleaseFeatureOverrideDecorators((IModelWithFeatureStorage)ModelRef.Model);
            }
        }

        public ObservableList<FeatureOverride> Decorators { get; private set; }
        public ModelReference<DiagramItem> ModelRef { get; private set; }
    }
}
