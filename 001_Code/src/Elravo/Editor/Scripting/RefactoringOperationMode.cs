/*
 * Lists the four modes that the refactoring helper's calls take as their mode argument.
 */
namespace Elravo.Editor.Scripting
{
   public enum RefactoringOperationMode
   {
      MoveVariable,
      RenameVariable,
      RenameNamespace,
      BatchRefactor
   }
}
