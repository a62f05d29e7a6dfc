/*
 * Builds short display captions for dialog fragments, jumps, comments, location texts and models
 * that carry a script expression. Most captions take plain text from RTBMarkupUtils.GetPlain and
 * use localized strings from RootModel.Instance.TextRepository when nothing is set. Text is then
 * stripped of surrounding quotation marks and cut to a fixed length. The expression caption caches
 * its result in a field that the caller owns and passes by ref.
 */
using System;
using System.Text;
using Elravo.Editor.Scripting;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Scripting;
using Elravo.ModelFramework.Utils;
using ZenreLio.General;
using ZenreLio.Worlds;
using ZalreZo.StaticUtils;
using Elravo.Wpf.Framework.Controls;

namespace ZenreLio.Story.Tools
{
    public static class StoryHelper
    {
        public static string RemoveControlCharacters(string inString)
        {
            if (inString == null) return null;

            // Newlines are normalized before the filter runs, because Char.IsControl is true for
            // '\r' and '\n' and the loop below would drop them with nothing in their place.
            var buffer = StringUtils.NormalizeNewLines(inString, " ", true);

            var newString = new StringBuilder();
            foreach (char ch in buffer)
            {
                if (!Char.IsControl(ch))
                {
                    newString.Append(ch);
                }
            }
            return newString.ToString();
        }

        public static string GetDialogFragmentName(DialogFragment aDialogFragment)
        {
            // Without a speaker entity no caption is built, even when the fragment has text.
            if (aDialogFragment.Entity == null) return string.Empty;

            // Prio 1: display text if set.
            var plainText = RTBMarkupUtils.GetPlain(aDialogFragment.Text, 39);
            // Despite its name, this flag only records whether the fragment has plain text.
            bool bothSet = !string.IsNullOrEmpty(plainText);

            // Prio 2: display speaker name and the beginning of the text or "empty fragment" if nothing is set.
            var speakerName = ModelDependencyCustodian.GetDisplayNameApproximation(aDialogFragment.Entity);
            // A speaker counts as set only when the entity points to a model with a nonzero id.
            bool speakerSet = aDialogFragment.Entity.CurrentModel.Id != 0;
            if (!speakerSet && !bothSet)
            {
                return RootModel.Instance.TextRepository.LocalizeString("ZenreLio.Story.DialogFragment.New.Caption");
            }

            // prepare speaker name
            string preparedSpeakerName = string.IsNullOrEmpty(speakerName) ? "..." : speakerName;

            // prepare text
            string preparedFirstFiveWordsOfText = "...";
            if (bothSet)
            {
                // remove quotation marks if set
                string sanitizedText = plainText;
                // The length check stops a lone quotation mark, which both starts and ends the
                // string, from reaching Substring(1, -1).
                if (sanitizedText.StartsWith("\"") && sanitizedText.EndsWith("\"") && sanitizedText.Length >= 2)
                {
                    sanitizedText = sanitizedText.Substring(1, sanitizedText.Length - 2);
                }

                // The 35-character limit counts characters before control characters are removed
                // and the text is trimmed. A 50-character line becomes its first 35 characters
                // plus "...".
                if (sanitizedText.Length <= 35)
                {
                    sanitizedText = RemoveControlCharacters(sanitizedText).Trim();
                    preparedFirstFiveWordsOfText = sanitizedText;
                }
                else
                {
                    sanitizedText = RemoveControlCharacters(sanitizedText.Substring(0, 35)).Trim();
                    preparedFirstFiveWordsOfText = sanitizedText + "...";
                }
            }
            // Example: speaker "Guard" with the text "\"Halt!\"" gives Guard: "Halt!"; a set
            // speaker with no display name and no text gives ...: "...".
            return string.Format("{0}: \"{1}\"", preparedSpeakerName, preparedFirstFiveWordsOfText);
        }

        public static string GetDialogFragmentEntityNameForContentBrowser(DialogFragment aDialogFragment)
        {
            if (aDialogFragment.Entity == null) return string.Empty;

            // get speaker name
            var speakerName = ModelDependencyCustodian.GetDisplayNameApproximation(aDialogFragment.Entity);

            // prepare
            string preparedSpeakerName = string.IsNullOrEmpty(speakerName) ? "..." : speakerName;
            // Example: Guard:, or ...: when no display name is available.
            return string.Format("{0}:", preparedSpeakerName);
        }


        public static string GetJumpName(Jump aJump)
        {
            // An empty caption comes only from a missing target reference; a target without a
            // valid base model still gets the localized new-jump caption.
            if (aJump.Target == null)
                return string.Empty;

            if (aJump.Target.IsCurrentModelValid && aJump.Target.CurrentModel.BaseModel != null)
                return RootModel.Instance.TextRepository.LocalizeString("ZenreLio.Story.Jump.Auto.Caption", aJump.Target.CurrentModel.BaseModel.GetDisplayName());
            else
                return RootModel.Instance.TextRepository.LocalizeString("ZenreLio.Story.Jump.New.Caption");
        }

        public static string GetCommentName(Comment aComment)
        {
            // prio 1: display author name
            bool authorNameSet = !String.IsNullOrEmpty(aComment.CreatedBy);
            // prio 2: display comment text if no author name is set
            var plainText = RTBMarkupUtils.GetPlain(aComment.Text, 40);
            bool bothSet = !string.IsNullOrEmpty(plainText);

            if (!authorNameSet && !bothSet)
            {
                return RootModel.Instance.TextRepository.LocalizeString("ZenreLio.General.Comment._Self_.Caption");
            }

            // Without an author, the localized comment caption becomes the prefix, so a comment
            // that has text still reads as caption: "text".
            string preparedAuthorName =
                authorNameSet ? aComment.CreatedBy : RootModel.Instance.TextRepository.LocalizeString("ZenreLio.General.Comment._Self_.Caption");

            // prepare text
            string preparedFirstFiveWordsOfText = "...";
            if (bothSet)
            {
                // Unlike the dialog fragment caption, control characters are removed before the
                // quotes are stripped and the 40-character cut is made, and the text is not
                // trimmed.
                var sanitizedText = RemoveControlCharacters(plainText);
                // remove quotation marks if set
                if (sanitizedText.StartsWith("\"") && sanitizedText.EndsWith("\"") && sanitizedText.Length >= 2)
                {
                    sanitizedText = sanitizedText.Substring(1, sanitizedText.Length - 2);
                }

                if (sanitizedText.Length <= 40)
                    preparedFirstFiveWordsOfText = sanitizedText;
                else
                    preparedFirstFiveWordsOfText = sanitizedText.Substring(0, 40) + "...";
            }
            return string.Format("{0}: \"{1}\"", preparedAuthorName, preparedFirstFiveWordsOfText);
        }

        public static string GetLocationTextName(ILocationText aText, ref string aBackingField, string aFallback)
        {
            var plainText = RTBMarkupUtils.GetPlain(aText.Text, 39); // using backingfield here would be a mess ;-)
            bool bothSet = !string.IsNullOrEmpty(plainText);

            // Empty plain text gives the localized default; any other plain text is returned in
            // quotation marks with no further cutting.
            if (!bothSet)
            {
                return RootModel.Instance.TextRepository.LocalizeString("ZenreLio.Worlds.LocationText._Self_.Default");
            }

            // prepare text
            return string.Format("\"{0}\"", plainText);
        }

        /// <summary>
        /// Returns the first X chars of a models expression formatted into design.
        /// </summary>
        public static string GetNameForModelWithExpression(
            IModelWithExpression aModel,
            ref string aBackingField,
            string aFallback)
        {
            // expression empty - return fallback
            if (string.IsNullOrEmpty(aModel.Expression))
            {
                // Returns early without touching aBackingField, so an expression that becomes
                // non-empty later is still converted.
                return aFallback;
            }

            // update backing field if necessary
            if (aBackingField == null)
            {
                // get expression in design form
                string result = ScriptingManager.Instance.ConvertScriptToDesignForm(aModel);
                if (string.IsNullOrEmpty(result))
                {
                    // An empty conversion leaves aBackingField null, so the next call tries the
                    // conversion again.
                    return aFallback;
                }

                // only take first row
                int newLinePosition = result.IndexOf("\n");
                if (newLinePosition >= 0)
                {
                    // A '\r' in front of the '\n' is dropped too, so "x = 1\r\ny = 2" keeps only
                    // "x = 1".
                    if (newLinePosition > 0 && result[newLinePosition - 1] == '\r') newLinePosition--;
                    result = result.Substring(0, newLinePosition);
                }

                // cut if needed
                if (result.Length > 40)
                {
                    // 36 characters plus " ..." come to exactly 40, the limit tested above; a
                    // 50-character first row therefore becomes 40 characters.
                    result = result.Substring(0, 36) + " ...";
                }

                aBackingField = string.Format("{0}", result);
            }

            // Once aBackingField holds a value it is returned unchanged, so the caller must reset
            // it to null before an edited expression can appear in the caption.
            return aBackingField;
        }
    }
}
