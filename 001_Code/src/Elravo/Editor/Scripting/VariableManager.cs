/*
 * Defines the editor-side scripting data: a disposable handle that hands itself back to the
 * scripting manager, an error record that localizes its message and can tell whether a wrong-type
 * error points at a given variable, event arguments for variable changes, and tokens for pieces of
 * a script. Each token records a start offset and a length in the script text. Namespace and
 * variable tokens grow their length as parts are added, then Resolve looks them up in the model
 * repository. ScriptVariableToken.Resolve runs the namespace lookup first because its own lookup
 * reads the NamespaceId that step sets.
 */
#region Using Directives

using System;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Scripting;
using ZenreLio.Scripting;

#endregion

namespace Elravo.Editor.Scripting
{
    /// <summary>
    /// The constructor is internal, so only code in this assembly can create handles. Disposing
    /// passes the handle to FreeSuppressionHandle, which ties the suppression's lifetime to a using
    /// block or an explicit Dispose call.
    /// </summary>
    public sealed class VariableCacheSuppressionHandle : IDisposable
    {
        internal VariableCacheSuppressionHandle()
        {
        }

        public void Dispose()
        {
            ScriptingManager.Instance.FreeSuppressionHandle(this);
        }
    }

    public class ScriptingErrorInfo
    {
        private readonly ScriptingError mType;
        private readonly object[] mParameters;

        /// <summary>
        /// The string infos are stored as an object array so they can be passed straight to
        /// LocalizeString as format arguments.
        /// </summary>
        public ScriptingErrorInfo(ScriptingError aType, params string[] aErrorInfos)
        {
            mType = aType;
            mParameters = aErrorInfos.Cast<object>().ToArray();
        }

        public string ErrorMessage
        {
            get { return Localize(); }
        }

        public string Localize()
        {
            // The text id is looked up from both the error type and the number of parameters, so
            // one error type can map to different texts depending on how many infos were supplied.
            return RootModel.Instance.TextRepository.LocalizeString(ScriptingManager.Instance.GetScriptingErrorLid(mType, mParameters.Length), mParameters);
        }

        /// <summary>
        /// Returns true only for a WrongType error whose CharIndex equals the start of some
        /// occurrence of aVarName in the design-form script. For example, with script "a.b = c.d",
        /// aVarName "c.d" and CharIndex 6, the first search finds index 6 and returns true. With
        /// CharIndex 0, the search resumes at 9, which equals the script length, so the method
        /// returns false.
        /// </summary>
        public bool IsInvalidTypeAssigned(IModelWithExpression aModel, string aVarName)
        {
            if (mType != ScriptingError.WrongType)
            {
                return false;
            }

            string script = ScriptingManager.Instance.ConvertScriptToDesignForm(aModel);
            int start = 0;
            // An empty name would match at the same index forever without advancing start, so it
            // is rejected here.
            while (aVarName.Length > 0 && start < script.Length)
            {
                int index = script.IndexOf(aVarName, start, StringComparison.InvariantCulture);
                if (index == -1)
                {
                    return false;
                }
                if (index == CharIndex)
                {
                    return true;
                }
                // The search resumes after the whole match, so occurrences overlapping a previous
                // match are not found.
                start = index + aVarName.Length;
            }
            return false;
        }

        public uint Line { get; set; }

        public uint CharIndex { get; set; }

        public static readonly ScriptingErrorInfo NoError = new ScriptingErrorInfo(ScriptingError.NoError);
        public static readonly ScriptingErrorInfo MissingMethod = new ScriptingErrorInfo(ScriptingError.MissingMethod);
    }

    public class VariableChangeEventArgs : EventArgs
    {
        public VariableChangeEventArgs(VariableChangeType aType, object aContext)
        {
            Context = aContext;
            EventType = aType;
        }

        public object Context { get; private set; }

        public VariableChangeType EventType { get; private set; }
    }

    public abstract class ScriptToken
    {
        protected ScriptToken(string aValue, int aStart, int aLength)
        {
            Value = aValue;
            Start = aStart;
            Length = aLength;
        }

        public virtual void Resolve(IModelWithExpression aMdl)
        {
        }

        public int Start { get; set; }

        public int Length { get; set; }

        public string Value { get; set; }

        public override string ToString()
        {
            return string.Format("Tok: {0}, S:{1}, L:{2}", Value, Start, Length);
        }
    }

    public class ScriptOperatorToken : ScriptToken
    {
        public ScriptOperatorToken(OperatorType aType, string aValue, int aStart, int aLength)
            : base(aValue, aStart, aLength)
        {
            OpType = aType;
        }

        public OperatorType OpType { get; set; }

        public enum OperatorType
        {
            Unary,
            BinaryLogical,
            BinaryEquality,
        }
    }

    public class ScriptBraceToken : ScriptToken
    {
        public ScriptBraceToken(string aValue, int aStart, int aLength)
            : base(aValue, aStart, aLength)
        {
        }

        public bool IsOpen
        {
            // Only "(" counts as open; any other value, including ")", reports false.
            get { return Value == "("; }
        }
    }

    public class ScriptNamespaceBaseToken : ScriptToken
    {
        /// <summary>
        /// The value stays empty and the length starts at zero. Later Add calls extend the length
        /// to cover the namespace, the accessor and the member name.
        /// </summary>
        protected ScriptNamespaceBaseToken(int aStart)
            : base(string.Empty, aStart, 0)
        {
            // A value of -1 means no accessor position has been recorded.
            NamespaceAccessorPos = -1;
            Namespace = string.Empty;
        }

        /// <summary>
        /// The namespace text is replaced, but the length is added to the running total rather than
        /// replacing it.
        /// </summary>
        public void AddNamespace(string aNamespace, int aLength)
        {
            Namespace = aNamespace;
            Length += aLength;
        }

        /// <summary>
        /// A position of -1 is ignored. Any other position adds one character for the accessor. For
        /// example, namespace "ns" at offset 4 gives length 2, the accessor at 6 makes it 3, and
        /// AddVariable("x", 1) makes it 4, covering offsets 4 to 7.
        /// </summary>
        public void NamespaceAccessorAt(int aPos)
        {
            if (aPos != -1)
            {
                NamespaceAccessorPos = aPos;
                Length += 1;
            }
        }

        public override void Resolve(IModelWithExpression aMdl)
        {
            base.Resolve(aMdl);
            // Snapshot namespaces are skipped, and the first remaining namespace whose scripting
            // name matches is taken.
            var nspace = ModelRepository.Instance.GetModels<ZenreLio.Scripting.Namespace>().FirstOrDefault(aNs => !(aNs is NamespaceSnapshot) && aNs.ScriptingName == Namespace);
            if (nspace != null)
            {
                NamespaceId = nspace.Id;
                NamespaceExists = true;
                return;
            }
            NamespaceExists = false;
        }

        public int NamespaceAccessorPos { get; set; }

        public string Namespace { get; set; }

        public ulong NamespaceId { get; set; }

        public bool NamespaceExists { get; set; }
    }

    public class ScriptVariableToken : ScriptNamespaceBaseToken
    {
        public ScriptVariableToken(int aStart)
            : base(aStart)
        {
            Variable = string.Empty;
            VariableType = default(ZenreLio.Scripting.VariableType);
        }

        public void AddVariable(string aVariable, int aLength)
        {
            Variable = aVariable;
            Length += aLength;
            // IsComplete switches FullName from the namespace alone to the "namespace.variable"
            // form.
            IsComplete = true;
        }

        public override void Resolve(IModelWithExpression aMdl)
        {
            base.Resolve(aMdl);
            // This relies on the NamespaceId that base.Resolve has just set.
            var nspace = ModelRepository.Instance.GetModel<ZenreLio.Scripting.Namespace>(NamespaceId);
            if (nspace != null)
            {
                // The variable is matched by scripting name only among the variables of the
                // resolved namespace.
                var variable = nspace.Variables.FirstOrDefault(aVar => aVar.ScriptingName == Variable);
                if (variable != null)
                {
                    VariableId = variable.Id;
                    VariableExists = true;
                    VariableType = variable.DataType;
                    return;
                }
                // The type is reset on every failed path so a type from an earlier successful
                // resolve does not remain.
                VariableType = default(ZenreLio.Scripting.VariableType);
                VariableExists = false;
                return;
            }
            VariableExists = false;
            VariableType = default(ZenreLio.Scripting.VariableType);
        }

        public string FullName
        {
            get
            {
                if (IsComplete)
                {
                    return string.Format("{0}.{1}", Namespace, Variable);
                }
                return Namespace;
            }
        }

        public override string ToString()
        {
            return string.Format("Tok: {0}, S:{1}, L:{2}", FullName, Start, Length);
        }

        public ZenreLio.Scripting.VariableType VariableType { get; set; }

        public string Variable { get; set; }

        public ulong VariableId { get; set; }

        public bool VariableExists { get; set; }

        public bool IsComplete { get; set; }
    }

    public class ScriptMethodToken : ScriptNamespaceBaseToken
    {
        public ScriptMethodToken(int aStart)
            : base(aStart)
        {
            MethodName = string.Empty;
        }

        public void AddMethodName(string aName, int aLength)
        {
            MethodName = aName;
            // Unlike AddVariable, this does not set any completion flag; the method name is only
            // added to the length and to the text shown by ToString.
            Length += aLength;
        }

        public override string ToString()
        {
            return string.Format("Tok: {0}.{1}(), S:{2}, L:{3}", Namespace, MethodName, Start, Length);
        }

        public string MethodName { get; set; }
    }

    public class ScriptKeywordToken : ScriptToken
    {
        public ScriptKeywordToken(string aValue, int aStart, int aLength)
            : base(aValue, aStart, aLength)
        {
        }
    }

    public class ScriptNumberToken : ScriptToken
    {
        public ScriptNumberToken(string aValue, int aStart, int aLength)
            : base(aValue, aStart, aLength)
        {
        }
    }

    public class ScriptCommentToken : ScriptToken
    {
        public ScriptCommentToken(string aValue, int aStartPosition, int aLength)
            : base(aValue, aStartPosition, aLength)
        {
        }
    }
}
