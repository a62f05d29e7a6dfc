/*
 * Tests two parts of the scripting stack against a fresh project. The first test runs the query
 * tokenizer on a mixed statement under a German thread culture and compares each token's type,
 * category, value, start and length, as one string per token built by Describe. It also checks how
 * braces are paired and which inputs make the tokenizer throw. The second test builds a namespace
 * with two variables through the model framework, then drives AccessHelper to add, set, rename and
 * release them. After each step it reads the engine's copy back through Expresso.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Access;
using Elravo.Api.Parsing;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Utils;
using Xunit;
using ZalreZo.Exceptions;
using ZenreLio.Scripting;

namespace ZenreLio.Tests.Scripting
{
  /// <summary>The query tokenizer and AccessHelper's copy of the variables in the script engine.</summary>
  public class EngineAndTokenizerTests
  {
    private static string Describe(Token aToken)
    {
      // Only the listed token types contribute a value; any other token gets an empty detail, and
      // numbers are written with the invariant culture so the expected strings do not depend on
      // the machine.
      string lDetail = aToken is ReservedWordToken ? ((ReservedWordToken)aToken).Word.ToString()
        : aToken is OperatorToken ? ((OperatorToken)aToken).Kind.ToString()
        : aToken is IntegerNumberToken ? ((IntegerNumberToken)aToken).NumberValue.ToString(CultureInfo.InvariantCulture)
        : aToken is FloatNumberToken ? ((FloatNumberToken)aToken).NumberValue.ToString(CultureInfo.InvariantCulture)
        : aToken is LiteralStringToken ? ((LiteralStringToken)aToken).LiteralText
        : aToken is IdentifierToken ? ((IdentifierToken)aToken).Identifier
        : aToken is BraceToken ? ((BraceToken)aToken).Form.ToString() : string.Empty;
      // Produces e.g. "ReservedWord LanguageReservedWord Select@0+6": the class name without
      // "Token", the category, the detail, then start position and length in characters.
      return string.Format("{0} {1} {2}@{3}+{4}", aToken.GetType().Name.Replace("Token", ""), aToken.Category, lDetail, aToken.StartPosition, aToken.Length);
    }

    [Fact]
    public void TokenizerTypesTheTokensWithTheirPositions()
    {
      var lCulture = Thread.CurrentThread.CurrentCulture;
      // Under de-DE the decimal separator is a comma, so the expected "FloatNumber 1.5" shows that
      // number parsing ignores the thread culture; the original culture is restored in finally so
      // other tests are unaffected.
      Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
      var lTokenizer = new Tokenizer();
      try
      {
        lTokenizer.ParseText("select Name from Items -- all\nwhere (Count >= 1.5 && !Done) or Text = 'it''s' or Id = 0x1F");
      }
      finally
      {
        Thread.CurrentThread.CurrentCulture = lCulture;
      }
      // The tokenizer's final token is left out of the comparison.
      string[] lTokens = lTokenizer.Tokens.Take(lTokenizer.Tokens.Count - 1).Select(Describe).ToArray();
      // Positions count across the newline: "select Name from Items -- all\n" is 30 characters, so
      // "where" starts at 30, and the "-- all" comment yields no token. "&&" and "!" become the
      // reserved words And and Not, "'it''s'" is one 7-character literal whose doubled quote gives
      // it's, and "0x1F" is a 4-character integer with value 31.
      Assert.Equal(new[]
      {
        "ReservedWord LanguageReservedWord Select@0+6", "Identifier Identifier Name@7+4", "ReservedWord LanguageReservedWord From@12+4",
        "Identifier Identifier Items@17+5", "ReservedWord LanguageReservedWord Where@30+5", "Brace Brace Open@36+1",
        "Identifier Identifier Count@37+5", "Operator Operator Gte@43+2", "FloatNumber FloatNumber 1.5@46+3",
        "ReservedWord LanguageReservedWord And@50+2", "ReservedWord LanguageReservedWord Not@53+1", "Identifier Identifier Done@54+4",
        "Brace Brace Close@58+1", "ReservedWord LanguageReservedWord Or@60+2", "Identifier Identifier Text@63+4", "Operator Operator Eq@68+1",
        "LiteralString LiteralString it's@70+7", "ReservedWord LanguageReservedWord Or@78+2", "Identifier Identifier Id@81+2",
        "Operator Operator Eq@84+1", "IntegerNumber IntegerNumber 31@86+4"
      }, lTokens);
      // Token 5 is the "(" and token 12 the ")", so an opening brace holds a reference to its
      // partner.
      Assert.Same(lTokenizer.Tokens[12], ((BraceToken)lTokenizer.Tokens[5]).MatchingBrace);
      Assert.Equal("where (Count >= 1.5 && !Done) or Text = 'it''s' or Id = 0x1F", lTokenizer.GetLine(1));

      // An unclosed "(", a stray ")", a "(" closed by "]", and an unterminated string literal each
      // make ParseText throw.
      Assert.Throws<ParseException>(() => new Tokenizer().ParseText("(a = 1"));
      Assert.Throws<ParseException>(() => new Tokenizer().ParseText("a = 1)"));
      Assert.Throws<ParseException>(() => new Tokenizer().ParseText("(a = 1]"));
      Assert.Throws<ParseException>(() => new Tokenizer().ParseText("a = 'open"));
    }

    [Fact]
    public void AccessHelperMirrorsVariablesAndNamespacesIntoTheEngine()
    {
      ZenreLio.Example.Program.NewProject();
      var lFolder = ModelRepository.Instance.GetModel<GlobalVariablesFolder>(GlobalVariablesFolder.sId);
      // The init callback names the namespace "Mirror" before it is added to the global variables
      // folder.
      var lNs = ModelGenerator.Make<Namespace>(lFolder, n => n.ScriptingName = "Mirror");
      lFolder.DoInCustodianMode(f => f.Children.Add(lNs));
      ModelRepository.Instance.ChainingFinished(lNs);
      Func<string, VariableType, object, Variable> lAdd = (aName, aType, aDefault) =>
      {
        // The variable joins the namespace's Variables list from inside the Make callback; name,
        // type and default are only set after chaining has finished.
        var lVar = ModelGenerator.Make<Variable>(lNs, v => lNs.DoInCustodianMode(n => n.Variables.Add(v)));
        ModelRepository.Instance.ChainingFinished(lVar);
        lVar.ScriptingName = aName;
        lVar.DataType = aType;
        lVar.DefaultValue = aDefault;
        return lVar;
      };
      var lCount = lAdd("count", VariableType.Integer, 3);
      var lFlag = lAdd("flag", VariableType.Boolean, true);

      // The namespace is mirrored first so its variables can be added under the qualified name
      // "Mirror.count".
      AccessHelper.AddNamespace(lNs);
      AccessHelper.AddVariable(lCount);
      AccessHelper.AddVariable(lFlag);
      Assert.Equal(3, Expresso.GetVariable("Mirror.count").AsInteger);
      // The value is given as the string "7", yet the engine keeps the variable as Integer, so the
      // value is converted to the variable's declared type.
      AccessHelper.SetVariable(lCount, "7");
      // Setting by qualified name with type Boolean turns 0 into false, which is why
      // "!Mirror.flag" holds below.
      AccessHelper.SetVariable("Mirror.flag", VariableType.Boolean, 0);
      Assert.Equal(WeakDataType.Integer, Expresso.GetVariable("Mirror.count").Type);
      Assert.True(Expresso.Execute("Mirror.count == 7 && !Mirror.flag", false).AsBoolean);

      // The model is renamed first and RenameVariable gets the old qualified name, so the engine
      // moves the value 7 to "Mirror.visits" and leaves "Mirror.count" undefined.
      lCount.ScriptingName = "visits";
      AccessHelper.RenameVariable("Mirror.count", lCount);
      Assert.Equal(7, Expresso.GetVariable("Mirror.visits").AsInteger);
      Assert.Equal(WeakDataType.Undefined, Expresso.GetVariable("Mirror.count").Type);

      lNs.ScriptingName = "World";
      AccessHelper.RenameNamespace("Mirror", lNs);
      Assert.Equal(7, Expresso.GetVariable("World.visits").AsInteger);
      Assert.Equal(WeakDataType.Undefined, Expresso.GetVariable("Mirror.visits").Type);

      // Releasing one variable removes only it; "World.visits" keeps its value until the whole
      // namespace is released.
      AccessHelper.ReleaseVariable(lFlag);
      Assert.Equal(WeakDataType.Undefined, Expresso.GetVariable("World.flag").Type);
      Assert.Equal(7, Expresso.GetVariable("World.visits").AsInteger);
      AccessHelper.ReleaseNamespace(lNs);
      Assert.Equal(WeakDataType.Error, Expresso.Execute("World.visits = 1", false).Type);   // the namespace is gone
    }
  }
}
