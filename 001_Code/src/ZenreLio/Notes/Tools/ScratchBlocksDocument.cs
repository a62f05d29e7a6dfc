using System;
using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Notes.Tools
{
    /// <summary>
    /// Contains all information from the scratchpad and utility functions to serialize the document.
    /// </summary>
    public class ScratchBlocksDocument
    {
        public const string ScratchpadDocumentVersion = "1.0";
        public const string ScratchpadDocumentCreatorTool = "elravo:draft";

        #region Constructors

        public ScratchBlocksDocument()
        {
            Paragraphs = new List<Paragraph>();
            CreatorVersion = GeneralUtils.GetAppVersionString();
            // Local time is converted to UTC and formatted with the sortable "s" pattern plus a
            // literal Z, e.g. 2013-06-05T15:56:14Z.
            CreatedOn = String.Format("{0:s}Z", DateTime.Now.ToUniversalTime());
            DocumentVersion = ScratchpadDocumentVersion;
            CreatorTool = ScratchpadDocumentCreatorTool;
        }

        #endregion Constructors

        #region Properties

        public List<Paragraph> Paragraphs { get; private set; }
        public String DocumentVersion { get; set; }
        public String CreatorVersion { get; set; }
        public String CreatorTool { get; set; }
        /// <summary>
        /// Format: YYYY-MM-DDTHH:MM:SSZ, e.g. 2013-06-05T15:56:14Z
        /// </summary>
        public String CreatedOn { get; set; }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Returns the first index of a paragraph associated to the given predicate. Does NOT search nested blocks.
        /// </summary>
        public int FindParagraph(int aFrom, Predicate<Paragraph> aPredicate)
        {
            // A start at or past the end means nothing is left to search, reported as -1 like a
            // miss.
            if (aFrom >= Paragraphs.Count)
            {
                return -1;
            }
            for (int i = aFrom; i < Paragraphs.Count; i++)
            {
                if (aPredicate(Paragraphs[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the first index of a paragraph associated to a specific type or -1 if not found or nothing is left to search. Does NOT search nested blocks.
        /// </summary>
        public int FindParagraph(int aFrom, StaticUtils.TypeInfo aParagraphType)
        {
            return FindParagraph(aFrom, (paragraph) => { return aParagraphType == paragraph.Type; });
        }

        /// <summary>
        /// Returns the first index of a paragraph subclass, or -1 if not found or nothing is left to search. Does NOT search nested blocks.
        /// </summary>
        public int FindParagraph<T>(int aFrom) where T : Paragraph
        {
            return FindParagraph(aFrom, (paragraph) => { return paragraph is T; });
        }

        /// <summary>
        /// Returns the first index of a paragraph subclass associated to the given predicate, or -1 if not found or nothing is left to search. Does NOT search nested blocks.
        /// </summary>
        public int FindParagraph<T>(int aFrom, Predicate<T> aPredicate) where T : Paragraph
        {
            // The type test runs first, so the cast and aPredicate are only reached for T
            // instances.
            return FindParagraph(aFrom, (paragraph) => { return (paragraph is T) && aPredicate((T)paragraph); });
        }

        /// <summary>
        /// Creates a list of lists of paragraphs where each child list begins with paragraph of the given paragraph type. 
        /// Each child list may be empty or contain blocks of other types. 
        /// Does NOT search nested blocks and does NOT change subcollections. 
        /// If *aIncludePrefix* is set to true and if there are paragraphs preceding the first paragraph of the given type. 
        /// This may be useful if these paragraphs should be used as defaults for following blocks.
        /// </summary>
        public List<List<Paragraph>> Subdivide<T>(bool aIncludePrefix) where T : Paragraph
        {
            var ret = new List<List<Paragraph>>();

            // Only T paragraphs with non-empty cleansed content start a block; empty T paragraphs
            // stay inside the preceding block.
            var blockBeginning = FindParagraph<T>(0, paragraph => { return !String.IsNullOrEmpty(paragraph.CleansedSelectedTrimmedContent); });
            // A prefix exists only when the first block starts after index 0. Without
            // aIncludePrefix those paragraphs are omitted from the result.
            if (blockBeginning > 0)
            {
                if (aIncludePrefix)
                {
                    var prefixList = Paragraphs.GetRange(0, blockBeginning);
                    // A prefix whose paragraphs all lack content is dropped.
                    if (prefixList.Any(p => { return !String.IsNullOrEmpty(p.CleansedSelectedTrimmedContent); }))
                    {
                        ret.Add(new List<Paragraph>(prefixList));
                    }
                }
            }
            do
            {
                var lastBlockBeginning = blockBeginning;
                if (blockBeginning != -1)
                {
                    blockBeginning = FindParagraph<T>(blockBeginning + 1, paragraph => { return !String.IsNullOrEmpty(paragraph.CleansedSelectedTrimmedContent); });
                }
                // Each pass emits lastBlockBeginning up to the next beginning minus one, and the
                // last pass runs to the end. Example: beginnings 2 and 5 in 8 paragraphs give 2..4
                // and 5..7. With no beginning at all, the whole list forms one group.
                var from = lastBlockBeginning == -1 ? 0 : lastBlockBeginning;
                var to = blockBeginning == -1 ? Paragraphs.Count - 1 : blockBeginning - 1;
                var count = to - from + 1;

                // count is 0 only for an empty Paragraphs list, so no empty group is ever added.
                if (count > 0)
                {
                    ret.Add(new List<Paragraph>(Paragraphs.GetRange(from, count)));
                }
            }
            while (blockBeginning >= 0);
            return ret;
        }

        #endregion Public Methods
    }
}
