/*
 * Declares the contract for a refactoring helper that works on BusinessModel partitions and on
 * models with a scripting name, in the modes listed by RefactoringOperationMode.
 */
using System.Collections.Generic;
using ZenreLio.Scripting;

namespace Elravo.Editor.Scripting
{
   public interface IRefactoringHelper
   {
      ScriptingManager.RefactoringResult OpenRefactoringDialog(List<ModelFramework.BusinessModel> aPartitons, RefactoringOperationMode aMode);
      bool ClaimPartition(ModelFramework.BusinessModel aModel);
      /// <summary>
      /// Callers that omit aOnlyStrayReferences pass true.
      /// </summary>
      void RefactorVariableReferences(ModelFramework.Scripting.IModelWithScriptingName aVariableOrSet, RefactoringOperationMode aMode, bool aOnlyStrayReferences = true);
   }

}
