/*
 * Converts scripts between storage form and design form, checks design-form scripts, and keeps the
 * engine's copy of the global variables in step with the model. Storing goes through
 * ConvertLegacyScript, which runs Tokenize and wraps each complete "ns.var" token in braces.
 * Showing goes through FindStorageReferences, which drives StorageFormParser, and then renames the
 * references it finds. Validation first converts a model's script to design form, then tokenizes
 * it, picks condition or instruction rules and runs the recursive-descent ScriptChecker. Shared
 * state lives in the singleton: a set of live suppression handles, a flag for changes held back
 * and a flag for whether the engine store is current. A FullRebuild report clears that flag, and
 * AssureValidRepositoryCache refills the store.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Scripting;
using ZenreLio.Journeys;
using ZenreLio.Scripting;

#endregion

namespace Elravo.Editor.Scripting
{
    /// <summary>
    /// The scripting service. Scripts are stored in storage form ("{ns}.{var}") and shown and edited in design form ("ns.var").
    /// It converts between the two forms (with renaming overrides), validates design-form scripts (<see cref="ScriptingError"/>),
    /// checks scripting names, keeps the script engine's copy of the global variables and reports their changes.
    /// </summary>
    public class ScriptingManager
    {
        #region Fields

        /// <summary>
        /// Created on the first read of Instance and kept for the rest of the process.
        /// </summary>
        private static ScriptingManager sInstance;
        /// <summary>
        /// Stays null until a program sets a helper or Helper is first read.
        /// </summary>
        private static IRefactoringHelper sHelper;

        /// <summary>
        /// Live suppression handles; while the set is non-empty, RaiseGlobalVariablesModified only
        /// records that something changed.
        /// </summary>
        private readonly HashSet<VariableCacheSuppressionHandle> mSuppressionHandles = new HashSet<VariableCacheSuppressionHandle>();
        /// <summary>
        /// Set by a report that arrives while suppressed; freeing the last handle clears it and
        /// turns it into one FullRebuild report.
        /// </summary>
        private bool mChangedWhileSuppressed;
        /// <summary>
        /// True only after AssureValidRepositoryCache has filled the engine store; a FullRebuild
        /// report or a change of the script support setting makes it false again.
        /// </summary>
        private bool mRepositoryCacheValid;

        /// <summary>
        /// Pairs Tokenize reads as one operator; any other pair splits, so "=&gt;" becomes "="
        /// followed by "&gt;".
        /// </summary>
        private static readonly string[] sTwoCharOperators = { "==", "!=", "<=", ">=", "&&", "||", "+=", "-=", "*=", "/=", "%=" };
        /// <summary>
        /// The presence of one of these makes an untyped script an instruction, and CheckStatement
        /// allows exactly one per statement.
        /// </summary>
        private static readonly string[] sAssignments = { "=", "+=", "-=", "*=", "/=", "%=" };
        /// <summary>
        /// Relations ParseComparison accepts; the last four also count as two-character operators
        /// in sTwoCharOperators.
        /// </summary>
        private static readonly string[] sRelations = { "==", "!=", "<", "<=", ">", ">=" };

        #endregion

        /// <summary>
        /// The answer of the refactoring dialog; DefaultRefactoringHelper answers Ok without
        /// asking.
        /// </summary>
        public enum RefactoringResult
        {
            Ok,
            Cancel
        }

        public static ScriptingManager Instance
        {
            get { return sInstance ?? (sInstance = new ScriptingManager()); }
        }

        /// <summary>Dialogs and partition claims of the refactoring; the program sets its own, the default one works without a UI.</summary>
        public static IRefactoringHelper Helper
        {
            // Setting null makes the next read create a fresh DefaultRefactoringHelper.
            get { return sHelper ?? (sHelper = new DefaultRefactoringHelper()); }
            set { sHelper = value; }
        }

        #region Global variables

        /// <summary>Fired for every change of the global variables; the arguments are <see cref="VariableChangeEventArgs"/>.</summary>
        public event EventHandler GlobalVariablesModified;

        /// <summary>Whether the project's flow settings switch the built-in script support on.</summary>
        public bool UseBuiltInScriptSupport
        {
            get
            {
                // Only the first ProjectSettingsFlow counts; with none in the repository the
                // support is off.
                var lSettings = ModelRepository.Instance.GetModels<ZenreLio.Story.ProjectSettingsFlow>().FirstOrDefault();
                return lSettings != null && lSettings.BuiltInScriptSupport;
            }
        }

        /// <summary>Called when the script support setting changes: the engine copy is rebuilt and all listeners refresh.</summary>
        public void FireBuiltInScriptSupportChanged()
        {
            // Cleared here as well because RaiseGlobalVariablesModified returns early while
            // suppressed, and the engine copy must still be rebuilt later.
            mRepositoryCacheValid = false;
            RaiseGlobalVariablesModified(VariableChangeType.FullRebuild, null);
        }

        /// <summary>
        /// Reports one change to all listeners; aContext goes to the event arguments unchanged.
        /// </summary>
        public void RaiseGlobalVariablesModified(VariableChangeType aType, object aContext)
        {
            // While suppressed, the type and context of the change are dropped; freeing the last
            // handle later reports a FullRebuild instead.
            if (mSuppressionHandles.Count > 0)
            {
                mChangedWhileSuppressed = true;
                return;
            }
            // Only a full rebuild marks the engine copy as stale; other change types leave it as
            // it is.
            if (aType == VariableChangeType.FullRebuild)
            {
                mRepositoryCacheValid = false;
            }
            // A local copy, so a listener that unsubscribes between the null check and the call
            // cannot leave a null delegate to invoke.
            var lHandler = GlobalVariablesModified;
            if (lHandler != null)
            {
                lHandler(this, new VariableChangeEventArgs(aType, aContext));
            }
        }

        /// <summary>Change reports are held back while a handle lives; freeing the last one reports one full rebuild.</summary>
        public VariableCacheSuppressionHandle CreateSuppressionHandle()
        {
            // Each call gives a new handle; every handle must reach FreeSuppressionHandle, or
            // reports stay held back.
            var lHandle = new VariableCacheSuppressionHandle();
            mSuppressionHandles.Add(lHandle);
            return lHandle;
        }

        public void FreeSuppressionHandle(VariableCacheSuppressionHandle aHandle)
        {
            // Remove returns false for a handle that is not in the set, for example one freed
            // twice, and nothing happens then. The flag is reset before the report so that the
            // next suppression period starts clean.
            if (mSuppressionHandles.Remove(aHandle) && mSuppressionHandles.Count == 0 && mChangedWhileSuppressed)
            {
                mChangedWhileSuppressed = false;
                RaiseGlobalVariablesModified(VariableChangeType.FullRebuild, null);
            }
        }

        /// <summary>Fills the engine's active store with all global variables (default values) if it is not up to date.</summary>
        public void AssureValidRepositoryCache()
        {
            // Returns at once while the store is current, so repeated calls cost nothing.
            if (mRepositoryCacheValid)
            {
                return;
            }
            // The store is emptied first, so variables and namespaces that were removed from the
            // model disappear from the engine too.
            global::Access.Repository.Clear();
            foreach (var lNamespace in GetAllNamespaces())
            {
                global::Access.Expresso.CreateNamespace(lNamespace.ScriptingName);
                foreach (var lVariable in lNamespace.Variables)
                {
                    // The engine knows variables by their design-form name, for example
                    // "Quest.Done".
                    string lName = string.Format("{0}.{1}", lNamespace.ScriptingName, lVariable.ScriptingName);
                    // Boolean variables get a bool and every other type gets an Int32; a null
                    // default becomes false or 0.
                    if (lVariable.DataType == ZenreLio.Scripting.VariableType.Boolean)
                    {
                        global::Access.Expresso.SetVariable(lName, Convert.ToBoolean(lVariable.DefaultValue ?? false));
                    }
                    else
                    {
                        global::Access.Expresso.SetVariable(lName, Convert.ToInt32(lVariable.DefaultValue ?? 0));
                    }
                }
            }
            // Marked valid only after every variable was set, so an exception part way through
            // leaves the cache stale.
            mRepositoryCacheValid = true;
        }

        /// <summary>The namespaces of the global variables (snapshots of journeys excluded).</summary>
        public IEnumerable<Namespace> GetAllNamespaces()
        {
            // When the global variables folder exists, only its direct Namespace children count;
            // otherwise every Namespace in the repository is taken.
            var lFolder = ModelRepository.Instance.GetModel<GlobalVariablesFolder>(GlobalVariablesFolder.sId);
            if (lFolder != null)
            {
                // ToList returns a snapshot, so callers may change the model while they enumerate
                // the result.
                return lFolder.Children.OfType<Namespace>().Where(aNs => !(aNs is NamespaceSnapshot)).ToList();
            }
            return ModelRepository.Instance.GetModels<Namespace>().Where(aNs => !(aNs is NamespaceSnapshot)).ToList();
        }

        /// <summary>CRC-32 over the names, types and default values of all global variables.</summary>
        public uint VariableCrc
        {
            get
            {
                var lText = new StringBuilder();
                // Namespaces are sorted by ordinal name, so the order in the repository does not
                // change the value. Variables keep their order inside a namespace, so reordering
                // them does change it.
                foreach (var lNamespace in GetAllNamespaces().OrderBy(aNs => aNs.ScriptingName, StringComparer.Ordinal))
                {
                    lText.Append(lNamespace.ScriptingName).Append('\n');
                    foreach (var lVariable in lNamespace.Variables)
                    {
                        // Invariant culture keeps the text of numbers the same on every locale;
                        // tabs and newlines keep names from running together.
                        lText.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "\t{0}\t{1}\t{2}\n", lVariable.ScriptingName, lVariable.DataType, lVariable.DefaultValue);
                    }
                }
                // Bitwise CRC, one byte at a time, least significant bit first: it starts with all
                // bits set and is complemented at the end.
                uint lCrc = 0xFFFFFFFF;
                foreach (byte lByte in Encoding.UTF8.GetBytes(lText.ToString()))
                {
                    lCrc ^= lByte;
                    for (int i = 0; i < 8; ++i)
                    {
                        lCrc = (lCrc & 1) != 0 ? (lCrc >> 1) ^ 0xEDB88320 : lCrc >> 1;
                    }
                }
                return ~lCrc;
            }
        }

        /// <summary>
        /// Checks a scripting name: a valid identifier, no reserved word, unique among the namespaces (for a namespace)
        /// or among the variables of its namespace (for a variable). Snapshots are not checked.
        /// </summary>
        public static bool EnsureValidScriptingName(string aName, IModelWithScriptingName aModel, bool aThrowOnError)
        {
            // Snapshots pass without any check, whatever their name.
            if (aModel is NamespaceSnapshot || aModel is VariableSnapshot)
            {
                return true;
            }
            try
            {
                // The helper may return an adjusted name; any difference means aName is not valid
                // as it stands.
                string lName = CustodianHelpers.EnsureValidTechnicalIdentifier(aName, true, aModel as BaseModel);
                if (lName != aName)
                {
                    throw new CustodianHelpers.NoValidTechnicalIdentifierException(aName, aModel);
                }
                // Stays null for a variable whose parent holds no variables, and then uniqueness
                // is not checked.
                IEnumerable<IModelWithScriptingName> lSiblings = null;
                if (aModel is Namespace)
                {
                    lSiblings = Instance.GetAllNamespaces();
                }
                else if (aModel is Variable && (aModel as Variable).Parent is IModelWithVariables)
                {
                    lSiblings = ((aModel as Variable).Parent as IModelWithVariables).Variables;
                }
                // The check runs on aName rather than the model's current name, so a rename can be
                // tested before it is applied.
                if (lSiblings != null && !CustodianHelpers.IsUniqueName(new[] { aModel }, aName, lSiblings, aSibling => aSibling.ScriptingName))
                {
                    throw new CustodianHelpers.NameNotUniqueException(aName, aModel);
                }
                return true;
            }
            catch (CustodianObjectionException)
            {
                // Objections become false when aThrowOnError is off; "throw;" keeps the original
                // stack trace.
                if (aThrowOnError)
                {
                    throw;
                }
                return false;
            }
        }

        /// <summary>Localization id of an error message; the message with parameters has its own id.</summary>
        public string GetScriptingErrorLid(ScriptingError aError, int aParamCount)
        {
            // For example, UnknownVariable with one parameter gives
            // "Elravo.Editor.Scripting.ScriptingError.UnknownVariable.Detail", and with none it
            // gives the same id ending in ".Caption".
            return string.Format("Elravo.Editor.Scripting.ScriptingError.{0}.{1}", aError, aParamCount > 0 ? "Detail" : "Caption");
        }

        /// <summary>Text of a pin (or other script model) in a journey: its script in design form, else its display name.</summary>
        public string LocalizePinDisplayName(ObservableModelReferenceCachingDisplaynameAndType<BusinessModel> aReference)
        {
            // A null reference yields an empty string at the end.
            var lModel = aReference == null ? null : aReference.Model;
            var lExpression = lModel as IModelWithExpression;
            // A model with a non-empty script is shown by its script, not by its name.
            if (lExpression != null && !string.IsNullOrEmpty(lExpression.Expression))
            {
                return ConvertScriptToDesignForm(lExpression);
            }
            if (lModel != null)
            {
                // The display name is passed through the text repository; a null name localizes an
                // empty string.
                return RootModel.Instance.TextRepository.LocalizeString(lModel.DisplayName ?? string.Empty);
            }
            // Used only when the reference no longer resolves to a model.
            return aReference == null ? string.Empty : aReference.CachedDisplayName ?? string.Empty;
        }

        #endregion

        #region Storage form and design form

        public string ConvertScriptToDesignForm(IModelWithExpression aModel)
        {
            // Converts without any renaming.
            return ConvertScriptToDesignForm(aModel, null, null);
        }

        /// <summary>
        /// The model's script in design form. aNsOverride maps old namespace names to new ones; aVarOverride maps old
        /// "ns.var" names to a new variable name, or to a new "ns.var" (a moved variable). Either may be null.
        /// </summary>
        public string ConvertScriptToDesignForm(IModelWithExpression aModel, Dictionary<string, string> aNsOverride, Dictionary<string, string> aVarOverride)
        {
            // A null model or an empty script gives an empty string, never null.
            if (aModel == null || string.IsNullOrEmpty(aModel.Expression))
            {
                return string.Empty;
            }
            var lResult = new StringBuilder();
            // Index in the storage text up to which characters have been copied; the text between
            // references is copied verbatim.
            int lCopied = 0;
            foreach (var lReference in FindStorageReferences(aModel.Expression))
            {
                // Item3 is the namespace and Item4 the variable of the reference, still under
                // their stored names.
                string lNs = lReference.Item3, lVar = lReference.Item4, lNew;
                bool lMoved = false;
                // The variable override is looked up under the old "ns.var". With an override of
                // "Quest.Done" to "Main.Finished", "{Quest}.{Done}" becomes "Main.Finished"; with
                // "Finished" it becomes "Quest.Finished". Empty override values are ignored.
                if (aVarOverride != null && aVarOverride.TryGetValue(lNs + "." + lVar, out lNew) && !string.IsNullOrEmpty(lNew))
                {
                    // When there is no dot, lDot is -1, so Substring(lDot + 1) takes the whole
                    // value as the new variable name.
                    int lDot = lNew.IndexOf('.');
                    lMoved = lDot >= 0;
                    lNs = lMoved ? lNew.Substring(0, lDot) : lNs;
                    lVar = lNew.Substring(lDot + 1);
                }
                // A moved variable already names its target namespace, so the namespace override
                // applies only to references that were not moved.
                if (!lMoved && aNsOverride != null && aNsOverride.TryGetValue(lNs, out lNew) && !string.IsNullOrEmpty(lNew))
                {
                    lNs = lNew;
                }
                // Copies the text before the reference and then writes "ns.var" without braces in
                // place of "{ns}.{var}".
                lResult.Append(aModel.Expression, lCopied, lReference.Item1 - lCopied).Append(lNs).Append('.').Append(lVar);
                lCopied = lReference.Item2;
            }
            // Copies the text after the last reference, or the whole script if it has no
            // references.
            return lResult.Append(aModel.Expression, lCopied, aModel.Expression.Length - lCopied).ToString();
        }

        /// <summary>Stores a design-form script in storage form without reporting the change.</summary>
        public void StoreScriptNoRaise(IModelWithExpression aModel, string aDesignForm)
        {
            // The model is only written when the storage form differs, so an unchanged script does
            // not touch the property.
            string lStorageForm = ConvertLegacyScript(aDesignForm);
            if (aModel != null && aModel.Expression != lStorageForm)
            {
                aModel.Expression = lStorageForm;
            }
        }

        /// <summary>Stores a design-form script in storage form and reports the changed expression.</summary>
        public void StoreScript(IModelWithExpression aModel, string aDesignForm)
        {
            StoreScriptNoRaise(aModel, aDesignForm);
            // The notification is sent even when nothing changed, but only if the model can raise
            // it.
            var lRaiser = aModel as IPublicPropertyChangedRaiser;
            if (lRaiser != null)
            {
                lRaiser.PublicRaisePropertyChanged("Expression");
            }
        }

        /// <summary>Storage form of a design-form text (also of the scripts older versions kept in plain text).</summary>
        public string ConvertLegacyScript(string aDesignForm)
        {
            // Null or empty input gives an empty string.
            if (string.IsNullOrEmpty(aDesignForm))
            {
                return string.Empty;
            }
            // A tokenizer error is ignored here: tokens before it are still converted, and the
            // text from the error on is copied unchanged.
            ScriptingErrorInfo lError;
            var lResult = new StringBuilder();
            int lCopied = 0;
            // Only complete variable tokens are wrapped, so "Quest.Done == true" becomes
            // "{Quest}.{Done} == true", while a lone name or a method call stays as it is. Text
            // already in storage form hits "{" as an unknown character at once, so it comes back
            // unchanged.
            foreach (var lToken in Tokenize(aDesignForm, out lError).OfType<ScriptVariableToken>().Where(aTok => aTok.IsComplete))
            {
                lResult.Append(aDesignForm, lCopied, lToken.Start - lCopied).Append('{').Append(lToken.Namespace).Append("}.{").Append(lToken.Variable).Append('}');
                lCopied = lToken.Start + lToken.Length;
            }
            return lResult.Append(aDesignForm, lCopied, aDesignForm.Length - lCopied).ToString();
        }

        /// <summary>Whether the model's script refers to the variable "ns.var" (with aOnlyStray: only if no such variable exists).</summary>
        public bool HasMatchingVariable(IModelWithExpression aModel, string aFullName, bool aOnlyStray)
        {
            // Null or empty input on either side means no match.
            if (aModel == null || string.IsNullOrEmpty(aFullName) || string.IsNullOrEmpty(aModel.Expression))
            {
                return false;
            }
            // The comparison is exact and case-sensitive; with aOnlyStray, references that still
            // resolve among the current global variables are skipped.
            return FindStorageReferences(aModel.Expression).Any(aRef => aRef.Item3 + "." + aRef.Item4 == aFullName && (!aOnlyStray || FindVariable(aRef.Item3, aRef.Item4) == null));
        }

        /// <summary>Whether the model's script refers to the namespace (with aOnlyStray: only if no such namespace exists).</summary>
        public bool HasMatchingNamespace(IModelWithExpression aModel, string aNamespace, bool aOnlyStray)
        {
            if (aModel == null || string.IsNullOrEmpty(aNamespace) || string.IsNullOrEmpty(aModel.Expression))
            {
                return false;
            }
            // Same rules as HasMatchingVariable, but only the namespace part is compared.
            return FindStorageReferences(aModel.Expression).Any(aRef => aRef.Item3 == aNamespace && (!aOnlyStray || FindNamespace(aRef.Item3) == null));
        }

        /// <summary>The "{ns}.{var}" references of a storage-form script: start, end (exclusive), namespace, variable.</summary>
        private static List<Tuple<int, int, string, string>> FindStorageReferences(string aStorageForm)
        {
            // A reference is read from state changes of the parser: leaving Namespace for
            // Separator ends the namespace name, and leaving Variable for Reading with an
            // identifier ends the whole reference.
            var lReferences = new List<Tuple<int, int, string, string>>();
            var lParser = new StorageFormParser();
            lParser.Begin(aStorageForm);
            string lNamespace = null;
            // Stays -1 until a namespace name has been read.
            int lStart = -1;
            var lState = lParser.CurrentState;
            while (lParser.Parse())
            {
                var lNewState = lParser.CurrentState;
                if (lState == StorageFormParser.State.Namespace && lNewState == StorageFormParser.State.Separator)
                {
                    lNamespace = lParser.GetIdentifier();
                    // One character before the namespace identifier, so the reference starts at
                    // its opening brace.
                    lStart = lParser.IdentifierStartIdx - 1;
                }
                else if (lState == StorageFormParser.State.Variable && lNewState == StorageFormParser.State.Reading && lParser.HasIdentifer())
                {
                    lReferences.Add(Tuple.Create(lStart, lParser.CurrentIndex, lNamespace, lParser.GetIdentifier()));
                }
                lState = lNewState;
            }
            return lReferences;
        }

        /// <summary>
        /// Exact, case-sensitive match; the first namespace with that name wins.
        /// </summary>
        private Namespace FindNamespace(string aName)
        {
            return GetAllNamespaces().FirstOrDefault(aNs => aNs.ScriptingName == aName);
        }

        private Variable FindVariable(string aNamespace, string aName)
        {
            var lNamespace = FindNamespace(aNamespace);
            return lNamespace == null ? null : lNamespace.Variables.FirstOrDefault(aVar => aVar.ScriptingName == aName);
        }

        #endregion

        #region Validation

        /// <summary>Conditions: input pins and condition nodes; instructions: output pins and outcome nodes; else None.</summary>
        public ExpressionType GetTypeFromUsage(IModelWithExpression aModel)
        {
            // Input pins hold conditions; every other pin type is treated as an instruction.
            var lPin = aModel as Pin;
            if (lPin != null)
            {
                return lPin.PinType == PinType.Input ? ExpressionType.Condition : ExpressionType.Outcome;
            }
            if (aModel is ZenreLio.Story.Condition)
            {
                return ExpressionType.Condition;
            }
            if (aModel is ZenreLio.Story.Outcome)
            {
                return ExpressionType.Outcome;
            }
            return ExpressionType.None;
        }

        public bool HasScriptingErrors(IModelWithExpression aModel, object aContext = null)
        {
            // Only a JourneyPoint context adds the run-time check; any other context is ignored.
            return GetFirstScriptingErrorOn(aModel, aContext as JourneyPoint) != ScriptingErrorInfo.NoError;
        }

        /// <summary>
        /// The first error of the model's script, or <see cref="ScriptingErrorInfo.NoError"/>. In a journey point, the script
        /// is also run on the engine without keeping its effects, so that calls of unknown methods are reported.
        /// </summary>
        public ScriptingErrorInfo GetFirstScriptingErrorOn(IModelWithExpression aModel, JourneyPoint aContext = null)
        {
            // The static check always resolves variables against the current global variables.
            string lDesignForm = ConvertScriptToDesignForm(aModel);
            var lError = GetFirstScriptingErrorOn(lDesignForm, GetTypeFromUsage(aModel), true);
            // The run only happens when the static check passed and the script is not blank.
            if (lError == ScriptingErrorInfo.NoError && aContext != null && lDesignForm.Trim().Length > 0)
            {
                // A rise in the count of missing method names during the run shows that the script
                // called an unknown method.
                int lMissing = aContext.MissingMethodNames.Count;
                global::Access.Expresso.Execute(lDesignForm, true);
                if (aContext.MissingMethodNames.Count > lMissing)
                {
                    return ScriptingErrorInfo.MissingMethod;
                }
            }
            return lError;
        }

        /// <summary>
        /// The first error of a design-form script used as condition or instruction (None: an instruction if it assigns).
        /// With aResolveVariables the names are checked against the global variables (existence and type).
        /// </summary>
        public ScriptingErrorInfo GetFirstScriptingErrorOn(string aDesignForm, ExpressionType aType, bool aResolveVariables)
        {
            ScriptingErrorInfo lError;
            // Comment tokens are removed before checking; an error from the tokenizer wins over
            // every other check.
            var lTokens = Tokenize(aDesignForm ?? string.Empty, out lError).Where(aTok => !(aTok is ScriptCommentToken)).ToList();
            if (lError != null)
            {
                return lError;
            }
            // A blank or comment-only script has no errors.
            if (lTokens.Count == 0)
            {
                return ScriptingErrorInfo.NoError;
            }
            if (aResolveVariables)
            {
                // Each token looks up its names before the checker reads NamespaceExists,
                // VariableExists and VariableType.
                lTokens.ForEach(aTok => aTok.Resolve(null));
            }
            var lChecker = new ScriptChecker(aDesignForm, aResolveVariables);
            // Outcomes are always instructions and conditions always conditions; only an untyped
            // script is decided by its content, so "a.b = 1" counts as an instruction and "a.b ==
            // 1" as a condition.
            bool lIsInstruction = aType == ExpressionType.Outcome || (aType == ExpressionType.None && lTokens.Any(aTok => aTok is ScriptOperatorToken && sAssignments.Contains(aTok.Value)));
            // The checker returns null for a script it accepts, and that becomes NoError.
            return (lIsInstruction ? lChecker.CheckInstruction(lTokens) : lChecker.CheckCondition(lTokens)) ?? ScriptingErrorInfo.NoError;
        }

        /// <summary>Splits a design-form script into script tokens; aError is set for a character the language does not know.</summary>
        private static List<ScriptToken> Tokenize(string aText, out ScriptingErrorInfo aError)
        {
            aError = null;
            var lTokens = new List<ScriptToken>();
            // Each branch either moves i forward or returns, so the loop ends.
            int i = 0;
            while (i < aText.Length)
            {
                char lCh = aText[i];
                int lStart = i;
                if (char.IsWhiteSpace(lCh))
                {
                    ++i;
                }
                else if (lCh == '/' && i + 1 < aText.Length && aText[i + 1] == '/')
                {
                    // A comment runs to the next newline, which is left for the whitespace branch,
                    // or to the end of the text.
                    i = aText.IndexOf('\n', i) < 0 ? aText.Length : aText.IndexOf('\n', i);
                    lTokens.Add(new ScriptCommentToken(aText.Substring(lStart, i - lStart), lStart, i - lStart));
                }
                else if (char.IsLetter(lCh) || lCh == '_')
                {
                    // A name may be followed by ".name"; true and false become keywords only when
                    // no dot follows, so "true.x" is read as a variable token.
                    string lFirst = ReadName(aText, ref i);
                    if ((lFirst == "true" || lFirst == "false") && (i >= aText.Length || aText[i] != '.'))
                    {
                        lTokens.Add(new ScriptKeywordToken(lFirst, lStart, lFirst.Length));
                        continue;
                    }
                    // Position of the dot right after the first name, or -1 if there is none.
                    int lDot = i < aText.Length && aText[i] == '.' ? i : -1;
                    string lSecond = string.Empty;
                    if (lDot >= 0)
                    {
                        ++i;
                        // After the dot, a second name is read only if a letter or underscore
                        // follows. "Quest." leaves an empty second part, and in "Quest.1" the "1"
                        // becomes a separate number token.
                        lSecond = i < aText.Length && (char.IsLetter(aText[i]) || aText[i] == '_') ? ReadName(aText, ref i) : string.Empty;
                    }
                    // Only a "(" directly after the name makes a method token; "f (x)" gives a
                    // variable token and then a brace. The "(" is not consumed, so it becomes the
                    // brace token CheckArguments expects.
                    if (i < aText.Length && aText[i] == '(')
                    {
                        var lMethod = new ScriptMethodToken(lStart);
                        // With a dot, the first name is the namespace and the second the method
                        // name; without one, the namespace is empty and the first name is the
                        // method.
                        lMethod.AddNamespace(lDot >= 0 ? lFirst : string.Empty, lDot >= 0 ? lFirst.Length : 0);
                        lMethod.NamespaceAccessorAt(lDot);
                        lMethod.AddMethodName(lDot >= 0 ? lSecond : lFirst, lDot >= 0 ? lSecond.Length : lFirst.Length);
                        lTokens.Add(lMethod);
                        continue;
                    }
                    // Without a second name, the token holds only a namespace part, for example a
                    // lone "x".
                    var lVariable = new ScriptVariableToken(lStart);
                    lVariable.AddNamespace(lFirst, lFirst.Length);
                    lVariable.NamespaceAccessorAt(lDot);
                    if (lSecond.Length > 0)
                    {
                        lVariable.AddVariable(lSecond, lSecond.Length);
                    }
                    lTokens.Add(lVariable);
                }
                else if (char.IsDigit(lCh))
                {
                    // A dot is taken only between digits: "1.5" is one number, while in "1." the
                    // number ends before the dot, which is then an unknown character.
                    while (i < aText.Length && (char.IsDigit(aText[i]) || (aText[i] == '.' && i + 1 < aText.Length && char.IsDigit(aText[i + 1]))))
                    {
                        ++i;
                    }
                    lTokens.Add(new ScriptNumberToken(aText.Substring(lStart, i - lStart), lStart, i - lStart));
                }
                else if (lCh == '(' || lCh == ')')
                {
                    lTokens.Add(new ScriptBraceToken(lCh.ToString(), lStart, 1));
                    ++i;
                }
                else if (lCh == ';' || lCh == ',')
                {
                    // ";" separates the statements of an instruction and "," the arguments of a
                    // method call; both are kept as keyword tokens.
                    lTokens.Add(new ScriptKeywordToken(lCh.ToString(), lStart, 1));
                    ++i;
                }
                else if ("!<>=+-*/%&|".IndexOf(lCh) >= 0)
                {
                    // The two-character lookahead is taken only when a second character exists.
                    string lTwo = i + 1 < aText.Length ? aText.Substring(i, 2) : string.Empty;
                    string lOp = sTwoCharOperators.Contains(lTwo) ? lTwo : lCh.ToString();
                    // Only "!" is unary and only "&&" and "||" are logical; all others, including
                    // "-" and the assignments, are tagged as equality. The checker decides by the
                    // operator text, not by this tag.
                    var lType = lOp == "!" ? ScriptOperatorToken.OperatorType.Unary
                        : lOp == "&&" || lOp == "||" ? ScriptOperatorToken.OperatorType.BinaryLogical : ScriptOperatorToken.OperatorType.BinaryEquality;
                    // A single "&" or "|" is not part of the language; the tokens read so far are
                    // returned with the error.
                    if (lOp == "&" || lOp == "|")
                    {
                        aError = ScriptChecker.MakeError(aText, ScriptingError.OperatorExpected, lStart, lOp);
                        return lTokens;
                    }
                    lTokens.Add(new ScriptOperatorToken(lType, lOp, lStart, lOp.Length));
                    i += lOp.Length;
                }
                else
                {
                    // Any other character, such as "{", a quote or a leading ".", stops tokenizing
                    // with an error at its position.
                    aError = ScriptChecker.MakeError(aText, ScriptingError.InvalidConditionExpression, lStart, lCh.ToString());
                    return lTokens;
                }
            }
            return lTokens;
        }

        /// <summary>
        /// Reads letters, digits and underscores; callers only call it on a letter or an
        /// underscore, so a name never starts with a digit.
        /// </summary>
        private static string ReadName(string aText, ref int aPos)
        {
            int lStart = aPos;
            while (aPos < aText.Length && (char.IsLetterOrDigit(aText[aPos]) || aText[aPos] == '_'))
            {
                ++aPos;
            }
            return aText.Substring(lStart, aPos - lStart);
        }

        /// <summary>Type checker of design-form conditions and instructions (recursive descent over the script tokens).</summary>
        private class ScriptChecker
        {
            /// <summary>
            /// Any stands for method results and for variables when names are not resolved; it
            /// matches both other types.
            /// </summary>
            private enum ValueType
            {
                Integer,
                Boolean,
                Any
            }

            /// <summary>
            /// Thrown to unwind the recursive descent at the first error; CheckCondition and
            /// CheckInstruction catch it and return its info.
            /// </summary>
            private class CheckFailed : Exception
            {
                public CheckFailed(ScriptingErrorInfo aInfo)
                {
                    Info = aInfo;
                }

                public readonly ScriptingErrorInfo Info;
            }

            /// <summary>
            /// Used only to place errors: a position becomes a character index and a line.
            /// </summary>
            private readonly string mText;
            private readonly bool mResolve;
            /// <summary>
            /// Token list and cursor shared by all Parse methods; CheckWhole resets both, and
            /// nested parsing in braces and arguments moves the same cursor.
            /// </summary>
            private List<ScriptToken> mTokens;
            private int mPos;

            public ScriptChecker(string aText, bool aResolve)
            {
                mText = aText;
                mResolve = aResolve;
            }

            public static ScriptingErrorInfo MakeError(string aText, ScriptingError aError, int aPos, params string[] aParams)
            {
                return new ScriptingErrorInfo(aError, aParams)
                {
                    CharIndex = (uint)Math.Max(0, aPos),
                    Line = (uint)aText.Take(Math.Max(0, aPos)).Count(aCh => aCh == '\n')
                };
            }

            private CheckFailed Fail(ScriptingError aError, ScriptToken aToken, params string[] aParams)
            {
                // A null token means the input ended, and the error is placed at the end of the
                // text without trailing whitespace.
                return new CheckFailed(MakeError(mText, aError, aToken == null ? mText.TrimEnd().Length : aToken.Start, aParams));
            }

            public ScriptingErrorInfo CheckCondition(List<ScriptToken> aTokens)
            {
                try
                {
                    // A condition is one expression, so any ";" is an error at that token.
                    var lSeparator = aTokens.FirstOrDefault(aTok => aTok is ScriptKeywordToken && aTok.Value == ";");
                    if (lSeparator != null)
                    {
                        throw Fail(ScriptingError.InvalidConditionExpression, lSeparator, lSeparator.Value);
                    }
                    // An Integer result is rejected, so "a.n + 1" fails at its first token;
                    // Boolean and Any pass.
                    var lType = CheckWhole(aTokens);
                    if (lType == ValueType.Integer)
                    {
                        throw Fail(ScriptingError.InvalidConditionExpression, aTokens[0]);
                    }
                    return null;
                }
                catch (CheckFailed lFailed)
                {
                    return lFailed.Info;
                }
            }

            public ScriptingErrorInfo CheckInstruction(List<ScriptToken> aTokens)
            {
                try
                {
                    var lStatement = new List<ScriptToken>();
                    // A null sentinel flushes the last statement; empty statements from ";;" or a
                    // trailing ";" are skipped.
                    foreach (var lToken in aTokens.Concat(new ScriptToken[] { null }))
                    {
                        if (lToken != null && !(lToken is ScriptKeywordToken && lToken.Value == ";"))
                        {
                            lStatement.Add(lToken);
                            continue;
                        }
                        if (lStatement.Count > 0)
                        {
                            CheckStatement(lStatement);
                        }
                        lStatement = new List<ScriptToken>();
                    }
                    return null;
                }
                catch (CheckFailed lFailed)
                {
                    return lFailed.Info;
                }
            }

            private void CheckStatement(List<ScriptToken> aTokens)
            {
                // A statement is either a method call or exactly one assignment.
                var lAssignments = aTokens.Where(aTok => aTok is ScriptOperatorToken && sAssignments.Contains(aTok.Value)).ToList();
                if (lAssignments.Count == 0)
                {
                    if (aTokens.Count > 0 && aTokens[0] is ScriptMethodToken)
                    {
                        CheckWhole(aTokens);
                        return;
                    }
                    // An expression without an assignment, such as "a.b == 1", is not an
                    // instruction.
                    throw Fail(ScriptingError.NoInstruction, aTokens[0]);
                }
                if (lAssignments.Count > 1)
                {
                    // In "a.b = c.d = 1" the error points at the second "=".
                    throw Fail(ScriptingError.NoChainedAssignments, lAssignments[1]);
                }
                int lOpIndex = aTokens.IndexOf(lAssignments[0]);
                // The target must be a single variable token right before the operator, so "(a.b)
                // = 1" and "1 = a.b" both fail at the first token.
                var lTarget = lOpIndex == 1 ? aTokens[0] as ScriptVariableToken : null;
                if (lTarget == null)
                {
                    throw Fail(ScriptingError.BadAssignmentInInstruction, aTokens[0]);
                }
                // The target is checked like any variable: it must be complete and, with
                // resolution on, it must exist.
                var lTargetType = CheckVariable(lTarget);
                var lRight = aTokens.GetRange(lOpIndex + 1, aTokens.Count - lOpIndex - 1);
                if (lRight.Count == 0)
                {
                    throw Fail(ScriptingError.IncompleteExpression, null);
                }
                // The right-hand side must be a complete expression on its own.
                var lValueType = CheckWhole(lRight);
                // Compound assignments such as "+=" need an integer target.
                if (lAssignments[0].Value != "=" && lTargetType == ValueType.Boolean)
                {
                    throw Fail(ScriptingError.TypeCannotBeUsedHere, lTarget, lTarget.FullName);
                }
                // "&&" binds tighter than "||" here. "a.n += true" fails because compound
                // assignments need an integer value, and "a.flag = 3" with a boolean flag fails
                // because the types differ.
                if (lAssignments[0].Value != "=" && lValueType == ValueType.Boolean || !Compatible(lTargetType, lValueType))
                {
                    throw Fail(ScriptingError.WrongType, lTarget, lTarget.FullName);
                }
            }

            private ValueType CheckWhole(List<ScriptToken> aTokens)
            {
                // The cursor starts over for each whole expression; nested parsing never calls
                // this method.
                mTokens = aTokens;
                mPos = 0;
                var lType = ParseOr();
                // Tokens left over after a full expression decide the error. A ")" gives
                // MismatchBraces, an assignment gives AssignmentInCondition, and anything else,
                // such as the "2" in "1 2", gives OperatorExpected.
                if (mPos < mTokens.Count)
                {
                    var lNext = mTokens[mPos];
                    if (lNext is ScriptBraceToken)
                    {
                        throw Fail(ScriptingError.MismatchBraces, lNext);
                    }
                    if (lNext is ScriptOperatorToken && sAssignments.Contains(lNext.Value))
                    {
                        throw Fail(ScriptingError.AssignmentInCondition, lNext);
                    }
                    throw Fail(ScriptingError.OperatorExpected, lNext);
                }
                return lType;
            }

            private static bool Compatible(ValueType aLeft, ValueType aRight)
            {
                // Any matches every type, so a method result can be used anywhere.
                return aLeft == aRight || aLeft == ValueType.Any || aRight == ValueType.Any;
            }

            private ScriptToken Peek()
            {
                return mPos < mTokens.Count ? mTokens[mPos] : null;
            }

            private bool PeekOperator(params string[] aOperators)
            {
                var lToken = Peek();
                return lToken is ScriptOperatorToken && aOperators.Contains(lToken.Value);
            }

            private void Expect(ValueType aExpected, ValueType aActual, ScriptToken aAt)
            {
                if (!Compatible(aExpected, aActual))
                {
                    throw Fail(ScriptingError.WrongType, aAt, aAt == null ? string.Empty : aAt.Value);
                }
            }

            /// <summary>
            /// Parses a left-associative chain. Operand types are checked only once an operator
            /// appears, so a lone operand passes its own type up unchanged: "true" parsed as a sum
            /// stays Boolean, "1 + 2" gives Integer, and "true + 1" fails at "true".
            /// </summary>
            private ValueType ParseBinary(Func<ValueType> aOperand, ValueType aOperandType, ValueType aResultType, params string[] aOperators)
            {
                var lStart = Peek();
                var lType = aOperand();
                while (PeekOperator(aOperators))
                {
                    // The error points at the first token of the operand whose type is wrong.
                    Expect(aOperandType, lType, lStart);
                    ++mPos;
                    lStart = Peek();
                    Expect(aOperandType, aOperand(), lStart);
                    lType = aResultType;
                }
                return lType;
            }

            /// <summary>
            /// Precedence from lowest to highest: "||", "&amp;&amp;", relations, "+ -", "* / %",
            /// unary operators, then primaries.
            /// </summary>
            private ValueType ParseOr()
            {
                return ParseBinary(ParseAnd, ValueType.Boolean, ValueType.Boolean, "||");
            }

            private ValueType ParseAnd()
            {
                return ParseBinary(ParseComparison, ValueType.Boolean, ValueType.Boolean, "&&");
            }

            private ValueType ParseComparison()
            {
                var lStart = Peek();
                var lLeft = ParseSum();
                // At most one relation per level, so in "1 < 2 < 3" the "< 3" is left over and
                // CheckWhole reports OperatorExpected.
                if (!PeekOperator(sRelations))
                {
                    return lLeft;
                }
                // Ordering relations need integers on both sides; "==" and "!=" only need matching
                // types, so "true == 1" fails at "1".
                bool lOrdering = !(Peek().Value == "==" || Peek().Value == "!=");
                ++mPos;
                var lRightStart = Peek();
                var lRight = ParseSum();
                if (lOrdering)
                {
                    Expect(ValueType.Integer, lLeft, lStart);
                    Expect(ValueType.Integer, lRight, lRightStart);
                }
                else if (!Compatible(lLeft, lRight))
                {
                    throw Fail(ScriptingError.WrongType, lRightStart, lRightStart == null ? string.Empty : lRightStart.Value);
                }
                return ValueType.Boolean;
            }

            private ValueType ParseSum()
            {
                return ParseBinary(ParseTerm, ValueType.Integer, ValueType.Integer, "+", "-");
            }

            private ValueType ParseTerm()
            {
                return ParseBinary(ParseUnary, ValueType.Integer, ValueType.Integer, "*", "/", "%");
            }

            private ValueType ParseUnary()
            {
                // "!" needs a boolean and "-" an integer; the recursion allows chains such as
                // "!!a.b" or "--1", since "--" is not a two-character operator.
                if (PeekOperator("!", "-"))
                {
                    bool lNot = Peek().Value == "!";
                    ++mPos;
                    var lStart = Peek();
                    Expect(lNot ? ValueType.Boolean : ValueType.Integer, ParseUnary(), lStart ?? mTokens[mPos - 1]);
                    return lNot ? ValueType.Boolean : ValueType.Integer;
                }
                return ParsePrimary();
            }

            private ValueType ParsePrimary()
            {
                var lToken = Peek();
                // Running out of tokens where an operand is expected, as in "a.b ==", gives
                // IncompleteExpression at the end of the text.
                if (lToken == null)
                {
                    throw Fail(ScriptingError.IncompleteExpression, null);
                }
                ++mPos;
                var lBrace = lToken as ScriptBraceToken;
                if (lBrace != null)
                {
                    // A ")" where an operand should start is a brace mismatch.
                    if (!lBrace.IsOpen)
                    {
                        throw Fail(ScriptingError.MismatchBraces, lToken);
                    }
                    var lType = ParseOr();
                    var lClose = Peek() as ScriptBraceToken;
                    if (lClose == null || lClose.IsOpen)
                    {
                        // A missing ")" at the end is reported at the opening brace, another "("
                        // at that brace, and any other token as OperatorExpected at that token.
                        throw Fail(lClose == null && Peek() != null ? ScriptingError.OperatorExpected : ScriptingError.MismatchBraces, Peek() ?? lToken);
                    }
                    ++mPos;
                    return lType;
                }
                if (lToken is ScriptVariableToken)
                {
                    return CheckVariable((ScriptVariableToken)lToken);
                }
                // A method's return type is unknown here, so its result is Any once its arguments
                // pass.
                if (lToken is ScriptMethodToken)
                {
                    CheckArguments(lToken);
                    return ValueType.Any;
                }
                if (lToken is ScriptNumberToken)
                {
                    return ValueType.Integer;
                }
                if (lToken is ScriptKeywordToken && (lToken.Value == "true" || lToken.Value == "false"))
                {
                    return ValueType.Boolean;
                }
                // An assignment where an operand should be, as in "= 1", is reported as such
                // rather than as an incomplete expression.
                if (lToken is ScriptOperatorToken && sAssignments.Contains(lToken.Value))
                {
                    throw Fail(ScriptingError.AssignmentInCondition, lToken);
                }
                // Any other token in operand position, such as "," or "*", is reported as
                // incomplete.
                throw Fail(ScriptingError.IncompleteExpression, lToken);
            }

            private void CheckArguments(ScriptToken aMethod)
            {
                // The tokenizer puts a "(" right after each method token, and this consumes it.
                var lOpen = Peek() as ScriptBraceToken;
                if (lOpen == null || !lOpen.IsOpen)
                {
                    throw Fail(ScriptingError.MismatchBraces, aMethod);
                }
                ++mPos;
                // An empty argument list such as "f()" is accepted.
                if (Peek() is ScriptBraceToken && !((ScriptBraceToken)Peek()).IsOpen)
                {
                    ++mPos;
                    return;
                }
                while (true)
                {
                    // Each argument is a full expression of any type; "f(1,)" fails in
                    // ParsePrimary at the ")".
                    ParseOr();
                    var lNext = Peek();
                    if (lNext is ScriptKeywordToken && lNext.Value == ",")
                    {
                        ++mPos;
                        continue;
                    }
                    if (lNext is ScriptBraceToken && !((ScriptBraceToken)lNext).IsOpen)
                    {
                        ++mPos;
                        return;
                    }
                    // Running out of tokens inside the list is a brace mismatch at the method; any
                    // other token is OperatorExpected.
                    throw Fail(lNext == null ? ScriptingError.MismatchBraces : ScriptingError.OperatorExpected, lNext ?? aMethod);
                }
            }

            private ValueType CheckVariable(ScriptVariableToken aToken)
            {
                // A name without a variable part fails even when names are not resolved.
                if (!aToken.IsComplete)
                {
                    throw Fail(ScriptingError.MissingVariable, aToken, aToken.Namespace);
                }
                // Without resolution, types are unknown and the variable matches anything.
                if (!mResolve)
                {
                    return ValueType.Any;
                }
                if (!aToken.NamespaceExists)
                {
                    throw Fail(ScriptingError.UnknownNamespace, aToken, aToken.Namespace);
                }
                if (!aToken.VariableExists)
                {
                    throw Fail(ScriptingError.UnknownVariable, aToken, aToken.FullName);
                }
                // Boolean variables are Boolean; every other data type counts as Integer, matching
                // how AssureValidRepositoryCache fills the engine.
                return aToken.VariableType == ZenreLio.Scripting.VariableType.Boolean ? ValueType.Boolean : ValueType.Integer;
            }
        }

        #endregion
    }
}
