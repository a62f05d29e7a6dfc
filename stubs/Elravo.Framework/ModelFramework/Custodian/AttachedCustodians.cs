// Replacement of the maker's framework, written from this project's callers.
using System.Collections.Generic;
using System.ComponentModel;

namespace Elravo.ModelFramework.Custodian
{
    /// <summary>Attached to a dependency property: when the dependency changes (also by undo/redo) the holder raises its display name.</summary>
    public class AttachedIndirectRaisingUndoRedoCustodianDisplayName : CustodianBase, ICustodianSetValue
    {
        public AttachedIndirectRaisingUndoRedoCustodianDisplayName()
        {
            WorkingModes = new List<CustodianModes> { CustodianModes.UndoRedo };
        }

        protected virtual IEnumerable<string> RaisedProperties
        {
            get { return new[] { "DisplayName" }; }
        }

        public void SetValue<TValueType>(INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue, TValueType aNewValue, CustodianPropertyFlag aFlags)
        {
            if (aParentPropertyName != null && (aTargetObject as HierarchicalModel)?.Parent is IPublicPropertyChangedRaiser vHolder)
            {
                foreach (string vProperty in RaisedProperties)
                {
                    vHolder.PublicRaisePropertyChanged(vProperty);
                }
            }
        }
    }

    /// <summary>As AttachedIndirectRaisingUndoRedoCustodianDisplayName, raising the display name colour too.</summary>
    public class AttachedIndirectRaisingUndoRedoCustodianDisplayNameColor : AttachedIndirectRaisingUndoRedoCustodianDisplayName
    {
        protected override IEnumerable<string> RaisedProperties
        {
            get { return new[] { "DisplayName", "DisplayNameColor" }; }
        }
    }
}
