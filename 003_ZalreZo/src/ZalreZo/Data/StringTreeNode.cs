using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZalreZo.Data
{
    /// <summary>
    /// Node of a text tree (text, optional details, children) that renders as indented text.
    /// </summary>
    public class StringTreeNode
    {
        private const string cIndent = "  ";

        public StringTreeNode()
            : this(string.Empty, null)
        {
        }

        public StringTreeNode(string aText)
            : this(aText, null)
        {
        }

        public StringTreeNode(string aText, string aDetails)
        {
            Text = aText;
            Details = aDetails;
            Childs = new List<StringTreeNode>();
        }

        public string Text { get; set; }

        public string Details { get; set; }

        /// <summary>
        /// Children are rendered sorted by their text.
        /// </summary>
        public bool Sorted { get; set; }

        public IList<StringTreeNode> Childs { get; private set; }

        /// <summary>
        /// Adds a "key: value" child.
        /// </summary>
        public void AddTextEntry(string aKey, string aValue)
        {
            Childs.Add(new StringTreeNode(aKey, aValue ?? string.Empty));
        }

        /// <summary>
        /// The tree as text: one line per node, children and multi-line details indented below their node.
        /// </summary>
        public static string GetTreeText(StringTreeNode aRoot)
        {
            var lResult = new StringBuilder();

            if (aRoot != null)
                aRoot.AppendTo(lResult, string.Empty);

            return lResult.ToString();
        }

        private void AppendTo(StringBuilder aResult, string aIndent)
        {
            var lInline = Childs.Count == 0 && Details != null && Details.IndexOfAny(new[] { '\r', '\n' }) < 0;

            aResult.Append(aIndent).Append(Text);

            if (lInline)
                aResult.Append(": ").Append(Details);

            aResult.Append("\r\n");

            var lIndent = aIndent + cIndent;

            if (!lInline && !string.IsNullOrEmpty(Details))
                foreach (var lLine in Details.Replace("\r\n", "\n").Split('\n'))
                    aResult.Append(lIndent).Append(lLine).Append("\r\n");

            var lChilds = Sorted ? Childs.OrderBy(c => c.Text, StringComparer.OrdinalIgnoreCase) : (IEnumerable<StringTreeNode>)Childs;

            foreach (var lChild in lChilds)
                lChild.AppendTo(aResult, lIndent);
        }
    }
}
