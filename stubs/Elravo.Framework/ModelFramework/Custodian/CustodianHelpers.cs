// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Elravo.Tools.StaticUtils;

namespace Elravo.ModelFramework.Custodian
{
    /// <summary>Name rules the custodians apply: valid technical identifiers and unique names.</summary>
    public static class CustodianHelpers
    {
        public delegate string NameGetter<T>(T aModel);

        private static readonly HashSet<string> sReservedWords = new HashSet<string>(StringComparer.Ordinal)
        {
            "abstract", "as", "base", "bool", "break", "byte", "case", "catch", "char", "checked", "class", "const", "continue", "decimal", "default",
            "delegate", "do", "double", "else", "enum", "event", "explicit", "extern", "false", "finally", "fixed", "float", "for", "foreach", "goto",
            "if", "implicit", "in", "int", "interface", "internal", "is", "lock", "long", "namespace", "new", "null", "object", "operator", "out",
            "override", "params", "private", "protected", "public", "readonly", "ref", "return", "sbyte", "sealed", "short", "sizeof", "stackalloc",
            "static", "string", "struct", "switch", "this", "throw", "true", "try", "typeof", "uint", "ulong", "unchecked", "unsafe", "ushort",
            "using", "virtual", "void", "volatile", "while"
        };

        private static readonly Regex sIdentifier = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");

        /// <summary>Trimmed name; the model's type name when empty.</summary>
        public static string EnsureValidModelName(string aName, BaseModel aModel, bool aTrim)
        {
            string vName = aTrim ? (aName ?? string.Empty).Trim() : aName ?? string.Empty;
            return vName.Length > 0 ? vName : aModel?.GetType().Name ?? string.Empty;
        }

        /// <summary>Checks a technical identifier; returns a corrected one when aMakeValid, else throws on an invalid one.</summary>
        public static string EnsureValidTechnicalIdentifier(string aIdentifier, bool aMakeValid, BaseModel aModel)
        {
            string vIdentifier = (aIdentifier ?? string.Empty).Trim();
            if (vIdentifier.Length == 0)
            {
                if (!aMakeValid)
                {
                    throw new TechnicalNameEmptyException(aModel);
                }
                return MakeValidTechnicalIdentifier(aModel?.GetType().Name);
            }
            if (!sIdentifier.IsMatch(vIdentifier))
            {
                if (!aMakeValid)
                {
                    throw new NoValidTechnicalIdentifierException(vIdentifier, aModel);
                }
                vIdentifier = MakeValidTechnicalIdentifier(vIdentifier);
            }
            if (sReservedWords.Contains(vIdentifier))
            {
                if (!aMakeValid)
                {
                    throw new ReservedTechnicalIdentifierException(vIdentifier, aModel);
                }
                vIdentifier = "_" + vIdentifier;
            }
            return vIdentifier;
        }

        /// <summary>Characters outside [A-Za-z0-9_] become '_'; a leading digit gets a '_' prefix.</summary>
        public static string MakeValidTechnicalIdentifier(string aText)
        {
            if (string.IsNullOrEmpty(aText))
            {
                return "_";
            }
            StringBuilder vResult = new StringBuilder(aText.Length + 1);
            foreach (char vChar in aText)
            {
                vResult.Append(vChar < 128 && (char.IsLetterOrDigit(vChar) || vChar == '_') ? vChar : '_');
            }
            if (char.IsDigit(vResult[0]))
            {
                vResult.Insert(0, '_');
            }
            return vResult.ToString();
        }

        public static string MakeValidTechnicalIdentifierFromDisplayName(string aDisplayName)
        {
            return MakeValidTechnicalIdentifier(Regex.Replace((aDisplayName ?? string.Empty).Trim(), @"\s+", " "));
        }

        /// <summary>True when no element of aAll except aIgnored has the name (case-insensitive).</summary>
        public static bool IsUniqueName<T>(IEnumerable<T> aIgnored, string aName, IEnumerable<T> aAll, NameGetter<T> aGetter)
        {
            List<T> vIgnored = aIgnored?.ToList() ?? new List<T>();
            return aAll == null || !aAll.Where(aM => !vIgnored.Any(aI => ReferenceEquals(aI, aM))).Any(aM => string.Equals(aGetter(aM), aName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>aName when unique among aAll without aSelf, else aName + separator + n + suffix for the first free n &gt;= 2.</summary>
        public static string GenerateUniqueName<T>(string aName, T aSelf, IEnumerable<T> aAll, NameGetter<T> aGetter, bool aIgnoreSelf, string aSeparator = " (", string aSuffix = ")")
        {
            List<T> vIgnored = aIgnoreSelf ? new List<T> { aSelf } : new List<T>();
            List<T> vAll = aAll?.ToList() ?? new List<T>();
            if (IsUniqueName(vIgnored, aName, vAll, aGetter))
            {
                return aName;
            }
            for (int vIndex = 2; ; vIndex++)
            {
                string vCandidate = aName + aSeparator + vIndex + aSuffix;
                if (IsUniqueName(vIgnored, vCandidate, vAll, aGetter))
                {
                    return vCandidate;
                }
            }
        }

        /// <summary>Stage directions are one line without control characters.</summary>
        public static string EnsureValidStageDirectionProperty(string aText)
        {
            return aText == null ? null : Regex.Replace(aText, @"[\p{Cc}]+", " ").Trim();
        }

        /// <summary>Texts keep line breaks and tabs but no other control characters.</summary>
        public static string EnsureValidTextProperty(string aText)
        {
            return aText == null ? null : Regex.Replace(aText, @"[\p{Cc}-[\r\n\t]]", string.Empty);
        }

        public class NameNotUniqueException : CustodianObjectionException
        {
            public NameNotUniqueException(string aName, object aModel)
                : base(string.Format("The name '{0}' is already used.", aName))
            {
                Name = aName;
                Model = aModel;
            }

            public string Name { get; private set; }
            public object Model { get; private set; }
        }

        public class TechnicalNameEmptyException : CustodianObjectionException
        {
            public TechnicalNameEmptyException(object aModel)
                : base("The technical name must not be empty.")
            {
            }
        }

        public class NoValidTechnicalIdentifierException : CustodianObjectionException
        {
            public NoValidTechnicalIdentifierException(string aIdentifier, object aModel)
                : base(string.Format("'{0}' is not a valid technical name.", aIdentifier))
            {
            }
        }

        public class ReservedTechnicalIdentifierException : CustodianObjectionException
        {
            public ReservedTechnicalIdentifierException(string aIdentifier, object aModel)
                : base(string.Format("'{0}' is a reserved word.", aIdentifier))
            {
            }
        }
    }

    /// <summary>Creation and checks of model dependencies.</summary>
    public static class ModelDependencyCustodian
    {
        public static ModelDependency CreateModelDependency(IBusinessModel aParent, TypeInfo aTargetType, string[] aConstraintNames)
        {
            return ModelGenerator.Make<ModelDependency>(aParent, aDependency =>
            {
                aDependency.TargetType = aTargetType;
                foreach (string vName in aConstraintNames ?? new string[0])
                {
                    aDependency.Constraints[vName] = new ModelDependencyConstraint { Name = vName };
                }
            });
        }

        /// <summary>The candidate has the dependency's target type and satisfies every attribute.</summary>
        public static bool DoesModelFitAttributeConstraints(BusinessModel aParent, string aParentProperty, ModelDependency aDependency, BaseModel aCandidate, ModelDependencyConstraintAttributeBase[] aAttributes)
        {
            if (aCandidate == null || (aDependency?.TargetType != null && !aDependency.TargetType.DotNetType.IsInstanceOfType(aCandidate)))
            {
                return false;
            }
            return (aAttributes ?? new ModelDependencyConstraintAttributeBase[0]).All(aA => aA.EvaluateCurrentModelCandidate(aParent, aParentProperty, aDependency, aCandidate));
        }

        /// <summary>Points to a model that is gone.</summary>
        public static bool IsBrokenReference(ModelDependency aDependency)
        {
            return aDependency != null && aDependency.CurrentModel.Id != 0 && !aDependency.CurrentModel.IsAlive;
        }

        /// <summary>Display name of the target, else the one cached in the constraints.</summary>
        public static string GetDisplayNameApproximation(ModelDependency aDependency)
        {
            BaseModel vTarget = aDependency?.CurrentModel.Model;
            if (vTarget != null)
            {
                return vTarget.DisplayName;
            }
            return aDependency != null && aDependency.Constraints.TryGetValue("DisplayNameMultiLanguageText", out ModelDependencyConstraint vConstraint) ? vConstraint?.Value?.ToString() : null;
        }
    }
}
