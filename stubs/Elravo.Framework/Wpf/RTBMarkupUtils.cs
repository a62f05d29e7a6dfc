// Replacement of the maker's framework, written from this project's callers: the plain-text side of the rich text box markup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Elravo.ModelFramework;
using Elravo.Tools.IDs;

namespace Elravo.Wpf.Framework.Controls
{
    public static class RTBMarkupUtils
    {
        private static readonly Regex sTag = new Regex(@"<[^<>]*>");
        private static readonly Regex sSpace = new Regex(@"\s+");
        private static readonly Regex sReference = new Regex(@"\{(?<guid>[0-9A-Fa-f]{8}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{12})\}|\$(?<name>[A-Za-z_][A-Za-z0-9_]*)");

        /// <summary>The text without tags, entities decoded, white space collapsed, cut to aMaxChars.</summary>
        public static string GetPlain(string aMarkup, int aMaxChars)
        {
            if (string.IsNullOrEmpty(aMarkup))
            {
                return string.Empty;
            }
            string plain = sSpace.Replace(WebUtility.HtmlDecode(sTag.Replace(aMarkup, " ")), " ").Trim();
            return plain.Length > aMaxChars ? plain.Substring(0, Math.Max(0, aMaxChars)).TrimEnd() : plain;
        }

        /// <summary>The model references in the markup ({guid} or $TechnicalName) that resolve to no model; aFirstOnly stops at the first.</summary>
        public static ICollection GetInvalidReferences(string aMarkup, bool aFirstOnly)
        {
            List<string> invalid = new List<string>();
            if (string.IsNullOrEmpty(aMarkup))
            {
                return invalid;
            }
            foreach (Match match in sReference.Matches(aMarkup))
            {
                bool resolves = match.Groups["guid"].Success
                    ? ModelRepository.Instance.GetModel(InstanceIdManager.MapPermanentGuid(new Guid(match.Groups["guid"].Value))) != null
                    : ModelRepository.Instance.GetModelIdsByOptTechnicalName(match.Groups["name"].Value).Count > 0;
                if (!resolves)
                {
                    invalid.Add(match.Value);
                    if (aFirstOnly)
                    {
                        break;
                    }
                }
            }
            return invalid;
        }
    }
}
