// Replacement of the maker's framework (the Expresso scripting engine), written from this project's callers.
// The values are computed by DynamicExpresso (served package); this file holds the script language around it:
// "ns.var" names, statements, assignments, unknown functions, culprit search and the engine state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Access.Base;
using Access.Interop.Native;
using DynamicExpresso;

namespace Access
{
    /// <summary>Handler for functions the engine does not know: aArgs[0] is the function name, the rest the argument values.</summary>
    public delegate Variable ExpressoDelegate(Variable[] aArgs);

    /// <summary>
    /// The script engine: namespaces of integer/boolean variables addressed "ns.var", statements separated by ';',
    /// assignments (= += -= *= /= %=), arithmetic, comparison, logic (&amp;&amp; || !), parentheses, true/false,
    /// numbers, // comments and function calls. It acts on the active store of <see cref="Repository"/>.
    /// </summary>
    public static class Expresso
    {
        private static ExpressoDelegate sUnknownFunctionHandler;
        private static readonly Interpreter sInterpreter = new Interpreter(InterpreterOptions.PrimitiveTypes | InterpreterOptions.SystemKeywords);

        #region Variables and namespaces

        public static void BindUnknownFunctionHandler(ExpressoDelegate aHandler)
        {
            sUnknownFunctionHandler = aHandler;
        }

        public static void CreateNamespace(string aNamespace)
        {
            lock (Repository.sLock)
            {
                if (!Repository.Active.HasNamespace(aNamespace))
                {
                    Repository.Active.Namespaces[aNamespace] = new Dictionary<string, Variable>();
                }
            }
        }

        public static Variable SetVariable(string aFullName, int aValue)
        {
            return SetVariable(aFullName, new Variable(aValue));
        }

        public static Variable SetVariable(string aFullName, bool aValue)
        {
            return SetVariable(aFullName, new Variable(aValue));
        }

        /// <summary>Stores the value under the name and returns the value stored there before.</summary>
        public static Variable SetVariable(string aFullName, Variable aValue)
        {
            lock (Repository.sLock)
            {
                return Repository.Active.Set(aFullName, aValue);
            }
        }

        /// <summary>The stored value, an undefined one if the name is unknown.</summary>
        public static Variable GetVariable(string aFullName)
        {
            lock (Repository.sLock)
            {
                return Repository.Active.Get(aFullName) ?? new Variable();
            }
        }

        public static void ReleaseVariable(string aFullName)
        {
            lock (Repository.sLock)
            {
                string lNs, lName;
                VariableStore.Split(aFullName, out lNs, out lName);
                Dictionary<string, Variable> lVars;
                if (Repository.Active.Namespaces.TryGetValue(lNs, out lVars))
                {
                    lVars.Remove(lName);
                }
            }
        }

        /// <summary>Copies all variables of a namespace into another one (created if needed).</summary>
        public static void CloneNamespace(string aOld, string aNew)
        {
            lock (Repository.sLock)
            {
                Dictionary<string, Variable> lVars;
                if (Repository.Active.Namespaces.TryGetValue(aOld, out lVars))
                {
                    Repository.Active.Namespaces[aNew] = new Dictionary<string, Variable>(lVars);
                }
            }
        }

        public static void ReleaseNamespace(string aNamespace)
        {
            lock (Repository.sLock)
            {
                Repository.Active.Namespaces.Remove(aNamespace);
            }
        }

        #endregion

        #region Execution

        /// <summary>
        /// Runs the script and returns the value of its last statement (true for a script with no statement, as an empty
        /// condition holds); an error gives a Variable of type Error (message in Capi.ArtGetLastError()). With aDryRun the
        /// store is left as it was.
        /// </summary>
        public static Variable Execute(string aScript, bool aDryRun)
        {
            lock (Repository.sLock)
            {
                VariableStore lBefore = aDryRun ? Repository.Active.Clone() : null;
                try
                {
                    Variable lResult = new Variable(true);
                    foreach (var lStatement in SplitTopLevel(Scan(aScript ?? string.Empty), ";"))
                    {
                        if (lStatement.Count > 0)
                        {
                            lResult = RunStatement(lStatement);
                        }
                    }
                    return lResult;
                }
                catch (Exception lEx)
                {
                    Capi.SetLastError(lEx.Message);
                    return new Variable(WeakDataType.Error, lEx.Message);
                }
                finally
                {
                    if (lBefore != null)
                    {
                        Repository.Active.RestoreFrom(lBefore);
                    }
                }
            }
        }

        /// <summary>
        /// Evaluates a condition and adds the start of each operand that makes it false: every false operand
        /// of a top-level || and &amp;&amp;, recursing into parenthesised groups. The list stays sorted by position.
        /// </summary>
        public static void FindCulprits(string aExpression, ref List<TextPosition> aCulprits)
        {
            if (aCulprits == null)
            {
                aCulprits = new List<TextPosition>();
            }
            lock (Repository.sLock)
            {
                try
                {
                    var lTokens = Scan(aExpression ?? string.Empty);
                    if (lTokens.Count > 0 && !Evaluate(lTokens).AsBoolean)
                    {
                        AddCulprits(aExpression, lTokens, aCulprits);
                    }
                }
                catch (Exception lEx)
                {
                    Capi.SetLastError(lEx.Message);
                }
            }
        }

        private static void AddCulprits(string aText, List<Token> aTokens, List<TextPosition> aCulprits)
        {
            var lParts = SplitTopLevel(aTokens, "||");
            if (lParts.Count == 1)
            {
                lParts = SplitTopLevel(aTokens, "&&");
            }
            if (lParts.Count > 1)
            {
                foreach (var lPart in lParts.Where(aPart => aPart.Count > 0))
                {
                    if (!Evaluate(lPart).AsBoolean)
                    {
                        AddCulprits(aText, lPart, aCulprits);
                    }
                }
                return;
            }
            if (aTokens.Count > 2 && aTokens[0].Text == "(" && FindClose(aTokens, 0) == aTokens.Count - 1)
            {
                AddCulprits(aText, aTokens.GetRange(1, aTokens.Count - 2), aCulprits);
                return;
            }
            int lStart = aTokens[0].Start;
            aCulprits.Add(new TextPosition { CharIdx = (uint)lStart, LineNumber = (uint)aText.Take(lStart).Count(aCh => aCh == '\n') });
        }

        private static readonly string[] sAssignments = { "=", "+=", "-=", "*=", "/=", "%=" };

        private static Variable RunStatement(List<Token> aTokens)
        {
            int lEnd = ChainEnd(aTokens, 0);
            if (lEnd > 0 && lEnd < aTokens.Count && sAssignments.Contains(aTokens[lEnd].Text) && aTokens[0].Kind == TokenKind.Name)
            {
                string lName = ChainName(aTokens, 0, lEnd);
                var lRight = aTokens.GetRange(lEnd + 1, aTokens.Count - lEnd - 1);
                if (lRight.Count == 0)
                {
                    throw new InvalidOperationException(string.Format("Value expected after '{0}'.", aTokens[lEnd].Text));
                }
                if (aTokens[lEnd].Text != "=")
                {
                    var lCombined = aTokens.GetRange(0, lEnd);
                    lCombined.Add(new Token(TokenKind.Operator, aTokens[lEnd].Text.Substring(0, 1), aTokens[lEnd].Start));
                    lCombined.Add(new Token(TokenKind.Operator, "(", aTokens[lEnd].Start));
                    lCombined.AddRange(lRight);
                    lCombined.Add(new Token(TokenKind.Operator, ")", aTokens[lEnd].Start));
                    lRight = lCombined;
                }
                string lNs, lVar;
                VariableStore.Split(lName, out lNs, out lVar);
                if (!Repository.Active.HasNamespace(lNs))
                {
                    throw new InvalidOperationException(string.Format("Unknown namespace '{0}'.", lNs));
                }
                var lValue = Evaluate(lRight);
                Repository.Active.Set(lName, lValue);
                return lValue;
            }
            return Evaluate(aTokens);
        }

        /// <summary>Evaluates one expression: names become typed parameters, calls are made first (left to right).</summary>
        private static Variable Evaluate(List<Token> aTokens)
        {
            var lText = new StringBuilder();
            var lValues = new List<Variable>();
            for (int i = 0; i < aTokens.Count; )
            {
                var lToken = aTokens[i];
                if (lToken.Kind == TokenKind.Name && (lToken.Text == "true" || lToken.Text == "false") && ChainEnd(aTokens, i) == i + 1
                    && (i + 1 >= aTokens.Count || aTokens[i + 1].Text != "("))
                {
                    lText.Append(lToken.Text).Append(' ');
                    ++i;
                    continue;
                }
                if (lToken.Kind == TokenKind.Name)
                {
                    int lEnd = ChainEnd(aTokens, i);
                    string lName = ChainName(aTokens, i, lEnd);
                    Variable lValue;
                    if (lEnd < aTokens.Count && aTokens[lEnd].Text == "(")
                    {
                        int lClose = FindClose(aTokens, lEnd);
                        var lArgs = new List<Variable> { new Variable(WeakDataType.String, lName) };
                        foreach (var lArg in SplitTopLevel(aTokens.GetRange(lEnd + 1, lClose - lEnd - 1), ","))
                        {
                            if (lArg.Count > 0)
                            {
                                lArgs.Add(Evaluate(lArg));
                            }
                        }
                        if (sUnknownFunctionHandler == null)
                        {
                            throw new InvalidOperationException(string.Format("Unknown function '{0}'.", lName));
                        }
                        lValue = sUnknownFunctionHandler(lArgs.ToArray()) ?? new Variable();
                        lEnd = lClose + 1;
                    }
                    else
                    {
                        lValue = Repository.Active.Get(lName);
                        if (lValue == null)
                        {
                            throw new InvalidOperationException(string.Format("Unknown variable '{0}'.", lName));
                        }
                    }
                    if (lValue.Type == WeakDataType.Error)
                    {
                        throw new InvalidOperationException(lValue.AsString);
                    }
                    lText.Append("_v").Append(lValues.Count).Append(' ');
                    lValues.Add(lValue);
                    i = lEnd;
                    continue;
                }
                lText.Append(lToken.Text).Append(' ');
                ++i;
            }
            return Compute(lText.ToString(), lValues);
        }

        /// <summary>Hands the expression to DynamicExpresso; undefined values are tried as integer 0, then as false.</summary>
        private static Variable Compute(string aText, List<Variable> aValues)
        {
            var lUndefined = aValues.Select((aVal, aIdx) => aVal.Type == WeakDataType.Undefined ? aIdx : -1).Where(aIdx => aIdx >= 0).ToList();
            int lCombinations = 1 << Math.Min(lUndefined.Count, 6);
            Exception lFirstError = null;
            for (int lMask = 0; lMask < lCombinations; ++lMask)
            {
                var lParameters = new Parameter[aValues.Count];
                for (int i = 0; i < aValues.Count; ++i)
                {
                    int lBit = lUndefined.IndexOf(i);
                    object lValue = lBit < 0 ? aValues[i].Value : ((lMask >> Math.Min(lBit, 5)) & 1) == 0 ? (object)0 : false;
                    if (aValues[i].Type == WeakDataType.Float)
                    {
                        lValue = aValues[i].AsFloat;
                    }
                    lParameters[i] = new Parameter("_v" + i, lValue.GetType(), lValue);
                }
                try
                {
                    var lLambda = sInterpreter.Parse(aText, lParameters);
                    return Variable.FromObject(lLambda.Invoke(lParameters));
                }
                catch (Exception lEx)
                {
                    if (lFirstError == null)
                    {
                        lFirstError = lEx;
                    }
                }
            }
            throw lFirstError;
        }

        #endregion

        #region Script text

        private enum TokenKind
        {
            Name,
            Number,
            String,
            Operator
        }

        private class Token
        {
            public Token(TokenKind aKind, string aText, int aStart)
            {
                Kind = aKind;
                Text = aText;
                Start = aStart;
            }

            public readonly TokenKind Kind;
            public readonly string Text;
            public readonly int Start;
        }

        private static readonly string[] sTwoCharOperators = { "==", "!=", "<=", ">=", "&&", "||", "+=", "-=", "*=", "/=", "%=" };

        private static List<Token> Scan(string aText)
        {
            var lTokens = new List<Token>();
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
                    while (i < aText.Length && aText[i] != '\n')
                    {
                        ++i;
                    }
                }
                else if (char.IsLetter(lCh) || lCh == '_')
                {
                    while (i < aText.Length && (char.IsLetterOrDigit(aText[i]) || aText[i] == '_'))
                    {
                        ++i;
                    }
                    lTokens.Add(new Token(TokenKind.Name, aText.Substring(lStart, i - lStart), lStart));
                }
                else if (char.IsDigit(lCh))
                {
                    while (i < aText.Length && (char.IsDigit(aText[i]) || (aText[i] == '.' && i + 1 < aText.Length && char.IsDigit(aText[i + 1]))))
                    {
                        ++i;
                    }
                    lTokens.Add(new Token(TokenKind.Number, aText.Substring(lStart, i - lStart), lStart));
                }
                else if (lCh == '"')
                {
                    ++i;
                    while (i < aText.Length && aText[i] != '"')
                    {
                        i += aText[i] == '\\' ? 2 : 1;
                    }
                    i = Math.Min(i + 1, aText.Length);
                    lTokens.Add(new Token(TokenKind.String, aText.Substring(lStart, i - lStart), lStart));
                }
                else
                {
                    string lTwo = i + 1 < aText.Length ? aText.Substring(i, 2) : null;
                    string lOp = lTwo != null && sTwoCharOperators.Contains(lTwo) ? lTwo : lCh.ToString();
                    if ("+-*/%<>=!(),;.&|".IndexOf(lOp[0]) < 0)
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unexpected character '{0}' at {1}.", lCh, i));
                    }
                    i += lOp.Length;
                    lTokens.Add(new Token(TokenKind.Operator, lOp, lStart));
                }
            }
            return lTokens;
        }

        /// <summary>End (exclusive) of a name chain "a.b.c" starting at aStart.</summary>
        private static int ChainEnd(List<Token> aTokens, int aStart)
        {
            int i = aStart;
            if (i >= aTokens.Count || aTokens[i].Kind != TokenKind.Name)
            {
                return aStart;
            }
            ++i;
            while (i + 1 < aTokens.Count && aTokens[i].Text == "." && aTokens[i + 1].Kind == TokenKind.Name)
            {
                i += 2;
            }
            return i;
        }

        private static string ChainName(List<Token> aTokens, int aStart, int aEnd)
        {
            return string.Concat(aTokens.Skip(aStart).Take(aEnd - aStart).Select(aTok => aTok.Text));
        }

        private static int FindClose(List<Token> aTokens, int aOpen)
        {
            int lDepth = 0;
            for (int i = aOpen; i < aTokens.Count; ++i)
            {
                if (aTokens[i].Text == "(") ++lDepth;
                else if (aTokens[i].Text == ")" && --lDepth == 0) return i;
            }
            throw new InvalidOperationException("Missing ')'.");
        }

        private static List<List<Token>> SplitTopLevel(List<Token> aTokens, string aSeparator)
        {
            var lParts = new List<List<Token>> { new List<Token>() };
            int lDepth = 0;
            foreach (var lToken in aTokens)
            {
                if (lToken.Text == "(") ++lDepth;
                else if (lToken.Text == ")" && --lDepth < 0) throw new InvalidOperationException("Unexpected ')'.");
                if (lDepth == 0 && lToken.Kind == TokenKind.Operator && lToken.Text == aSeparator)
                {
                    lParts.Add(new List<Token>());
                    continue;
                }
                lParts[lParts.Count - 1].Add(lToken);
            }
            return lParts;
        }

        #endregion

        /// <summary>Saves the active store; Dispose puts it back as it was (regions nest).</summary>
        public class ScriptStateRegion : IDisposable
        {
            private readonly byte mRepositoryId;
            private readonly VariableStore mSaved;
            private bool mDisposed;

            public ScriptStateRegion()
            {
                lock (Repository.sLock)
                {
                    mRepositoryId = Repository.GetActiveRepositoryId();
                    mSaved = Repository.Active.Clone();
                }
            }

            public void Dispose()
            {
                if (mDisposed)
                {
                    return;
                }
                mDisposed = true;
                lock (Repository.sLock)
                {
                    byte lCurrent = Repository.GetActiveRepositoryId();
                    Repository.Switch(mRepositoryId);
                    Repository.Active.RestoreFrom(mSaved);
                    Repository.Switch(lCurrent);
                }
            }
        }
    }
}
