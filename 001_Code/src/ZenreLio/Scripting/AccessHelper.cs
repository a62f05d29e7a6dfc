using System;
using Access;
using Access.Base;
using Elravo.Editor.Scripting;
using Elravo.ModelFramework;
using ZalreZo.StaticUtils;
using Elravo.Wpf.Framework.Localization;

namespace ZenreLio.Scripting
{
    /// <summary>
    /// Helper class to work with Access sharp scripting library
    /// </summary>
    public static class AccessHelper
	{
		/// <summary>
		/// Returns the fully qualified name of a variable or namespace
		/// </summary>
		/// <param name="aVariable"></param>
		/// <returns></returns>
		public static string GetFullyQualifiedName(this Variable aVariable)
		{
			// Example: "Score" in namespace "Game" gives "Game.Score". Without a Namespace parent,
			// the result is just "Score".
			Namespace lNamespace = aVariable.Parent as Namespace;
			if (lNamespace == null) {
				return aVariable.ScriptingName;
			}
			return string.Format("{0}.{1}", lNamespace.ScriptingName, aVariable.ScriptingName);
		}

		/// <summary>
		/// Adds a new variable to the current project
		/// </summary>
		/// <param name="aVariable"></param>
		public static void AddVariable(Variable aVariable)
		{
			ScriptingManager.Instance.AssureValidRepositoryCache();
			string lFqn = aVariable.GetFullyQualifiedName();
			// Only Integer and Boolean are written. Any other type fails the debug check and
			// writes nothing, yet VariableAdded is still raised below.
			switch (aVariable.DataType)
			{
				case VariableType.Integer:
					// Convert.ToInt32 turns "42" into 42 and null into 0. It throws for
					// non-numeric text or values outside the Int32 range.
					Access.Expresso.SetVariable(lFqn, Convert.ToInt32(aVariable.DefaultValue));
					break;
				case VariableType.Boolean:
					// Convert.ToBoolean turns "true" into true and null into false. It throws for
					// other text.
					Access.Expresso.SetVariable(lFqn, Convert.ToBoolean(aVariable.DefaultValue));
					break;
				default:
					DebugUtils.Fail("Unknown VariableType", new object[0]);
					break;
			}
			ScriptingManager.Instance.RaiseGlobalVariablesModified(VariableChangeType.VariableAdded, aVariable);
		}

		/// <summary>
		/// Changes the value of a variable with the specified name to the new value.
		/// This will convert the value to the specified type if needed.
		/// </summary>
		/// <param name="aVariableName"></param>
		/// <param name="aType"></param>
		/// <param name="aValue"></param>
		public static void SetVariable(string aVariableName, VariableType aType, object aValue)
		{
			Access.Base.Variable lVariable = Expresso.GetVariable(aVariableName);
		    switch (aType)
		    {
		        case VariableType.Integer:
		            {
		                // When the stored engine type differs, the entry is first reset to a new
		                // empty Variable before the typed value is written below.
		                if (lVariable.Type != WeakDataType.Integer)
		                {
		                    var lTmpVariable = Expresso.SetVariable(aVariableName, new Access.Base.Variable());
		                    Expresso.SetVariable(aVariableName, lTmpVariable);
		                }
		                // Uses the same conversion rules as AddVariable, so an unconvertible value
		                // throws before anything is written.
		                Expresso.SetVariable(aVariableName, Convert.ToInt32(aValue));
		                break;
		            }
		        case VariableType.Boolean:
		            {
		                if (lVariable.Type != WeakDataType.Boolean)
		                {
		                    var lTmpVariable = Expresso.SetVariable(aVariableName, new Access.Base.Variable());
		                    Expresso.SetVariable(aVariableName, lTmpVariable);
		                }
		                Expresso.SetVariable(aVariableName, Convert.ToBoolean(aValue));
		                break;
		            }
		        default:
		            DebugUtils.Fail("Unknown VariableType", new object[0]);
		            break;
		    }
		}

		/// <summary>
		/// Changes the value of a variable with the specified name in the project to the new value.
		/// This will convert the value to the specified type if needed.
		/// </summary>
		/// <param name="aVariable"></param>
		/// <param name="aValue"></param>
		public static void SetVariable(Variable aVariable, object aValue)
		{
			// This overload raises VariableChanged; the name-based overload above raises no event.
			ScriptingManager.Instance.AssureValidRepositoryCache();
			string lFqn = aVariable.GetFullyQualifiedName();
			SetVariable(lFqn, aVariable.DataType, aValue);
			ScriptingManager.Instance.RaiseGlobalVariablesModified(VariableChangeType.VariableChanged, aVariable);
		}

		/// <summary>
		/// Renames a variable in the project, which was having the given name.
		/// </summary>
		/// <param name="aOldName"></param>
		/// <param name="aVariable"></param>
		public static void RenameVariable(string aOldName, Variable aVariable)
		{
			ScriptingManager.Instance.AssureValidRepositoryCache();
			string lNewName = aVariable.GetFullyQualifiedName();
			// A rename happens only when both names exist and differ; otherwise nothing is written
			// and no event is raised.
			if (aOldName != null && lNewName != null && aOldName != lNewName)
			{
				// The value is copied under the new name before the old entry is released, since
				// it is read from the old name.
				Expresso.SetVariable(lNewName, Expresso.GetVariable(aOldName));
				Expresso.ReleaseVariable(aOldName);
				ScriptingManager.Instance.RaiseGlobalVariablesModified(VariableChangeType.VariableChanged, aVariable);
			}
		}

		/// <summary>
		/// Removes a variable from the project.
		/// </summary>
		/// <param name="aVariable"></param>
		public static void ReleaseVariable(Variable aVariable)
		{
			string lFqn = aVariable.GetFullyQualifiedName();
			Expresso.ReleaseVariable(lFqn);
			ScriptingManager.Instance.RaiseGlobalVariablesModified(VariableChangeType.VariableRemoved, aVariable);
		}

		/// <summary>
		/// Adds a namespace to the current project
		/// </summary>
		/// <param name="aNamespace"></param>
		/// <remarks>If a namespace with that name already exists, nothing is done</remarks>
		public static void AddNamespace(Namespace aNamespace)
		{
			Expresso.CreateNamespace(aNamespace.ScriptingName);
			ScriptingManager.Instance.RaiseGlobalVariablesModified(VariableChangeType.NamespaceAdded, aNamespace);
		}

		/// <summary>
		/// Renames a namespace in the project, which was having the given name.
		/// </summary>
		/// <param name="aOldName"></param>
		/// <param name="aNamespace"></param>
		public static void RenameNamespace(string aOldName, Namespace aNamespace)
		{
			ScriptingManager.Instance.AssureValidRepositoryCache();
			string lNewName = aNamespace.ScriptingName;

			if (aOldName != null && lNewName != null && aOldName != lNewName)
			{
                // The namespace is cloned before the old one is released. The full names of its
                // variables change with it, for example "Game.Score" becomes "Level.Score".
                Expresso.CloneNamespace(aOldName, lNewName);
				Expresso.ReleaseNamespace(aOldName);
				ScriptingManager.Instance.RaiseGlobalVariablesModified(VariableChangeType.NamespaceChanged, aNamespace);
			}
		}

		/// <summary>
		/// Removes a namespace from the project.
		/// </summary>
		/// <param name="aNamespace"></param>
		public static void ReleaseNamespace(Namespace aNamespace)
		{
			Expresso.ReleaseNamespace(aNamespace.ScriptingName);
			ScriptingManager.Instance.RaiseGlobalVariablesModified(VariableChangeType.NamespaceRemoved, aNamespace);
		}
	}
}
