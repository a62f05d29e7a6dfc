#region Using Directives

using System.Collections.Generic;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Locking;
using Elravo.ModelFramework.Scripting;
using ZenreLio.Scripting;

#endregion

namespace Elravo.Editor.Scripting
{
    /// <summary>
    /// The refactoring helper used when the program sets none (no UI): it answers the dialog with its default (Ok),
    /// claims partitions through the lock manager and refactors through <see cref="RefactoringHelper"/>.
    /// </summary>
    public class DefaultRefactoringHelper : IRefactoringHelper
    {
        public ScriptingManager.RefactoringResult OpenRefactoringDialog(List<BusinessModel> aPartitons, RefactoringOperationMode aMode)
        {
            // Shows nothing and always answers Ok, so the refactoring always goes ahead.
            return ScriptingManager.RefactoringResult.Ok;
        }

        public bool ClaimPartition(BusinessModel aModel)
        {
            // The result of the lock manager's claim is passed back to the caller.
            return LockManager.Instance.Claim(aModel);
        }

        public void RefactorVariableReferences(IModelWithScriptingName aVariableOrSet, RefactoringOperationMode aMode, bool aOnlyStrayReferences = true)
        {
            RefactoringHelper.RefactorVariableReferences(aVariableOrSet, aMode, aOnlyStrayReferences);
        }
    }
}
