/*
 * Reference token that points to a design object in one of three ways: numeric Id, Guid or
 * technical name. The constructor chosen sets Kind and only the matching member, and ToString
 * formats its output by Kind.
 */
using System;
using ZalreZo.Data;

namespace Elravo.Api.Parsing
{
    /// <summary>
    /// Token that represent a reference to a design object.
    /// </summary>
    public class ReferenceToken : Token
    {
        /// <summary>
        /// Kind tells which one of Id, Guid or TechName holds the reference; the other two keep
        /// their default values.
        /// </summary>
        public ReferenceKind Kind { get; set; }
        public ulong Id { get; private set; }
        public Guid Guid { get; private set; }
        public string TechName { get; private set; }

        #region Constructors

        /// <summary>
        /// Each constructor writes only the member that matches its Kind.
        /// </summary>
        public ReferenceToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber, ulong aId) : base(aTokenizer, aLineNumber, aColumnNumber)
        {
            Category = TokenCategory.Reference;
            Kind = ReferenceKind.Id;
            Id = aId;
        }

        /// <summary>
        /// Forwards the position's line and column to the Guid constructor.
        /// </summary>
        public ReferenceToken(Tokenizer aTokenizer, IPositionedItem aPosition, Guid aGuid) :
            this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber, aGuid) { }

        public ReferenceToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber, Guid aGuid) : base(aTokenizer, aLineNumber,aColumnNumber)
        {
            Category = TokenCategory.Reference;
            Kind = ReferenceKind.Guid;
            Guid = aGuid;
        }

        public ReferenceToken(Tokenizer aTokenizer, IPositionedItem aPosition, ulong aId) :
            this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber, aId) { }
        
        public ReferenceToken(Tokenizer aTokenizer, int aLineNumber, int aColumnNumber, string aTechName) : base(aTokenizer, aLineNumber, aColumnNumber)
        {
            Category = TokenCategory.Reference;
            Kind = ReferenceKind.TechName;
            TechName = aTechName;
        }

        public ReferenceToken(Tokenizer aTokenizer, IPositionedItem aPosition, string aTechName) :
            this(aTokenizer, aPosition.LineNumber, aPosition.ColumnNumber, aTechName) { }

        #endregion Constructors

        /// <summary>
        /// Id prints as hex with at least eight digits, so Id 255 gives "000000FF"; a Guid
        /// reference, and any other Kind, adds nothing to the base text.
        /// </summary>
        public override string ToString()
        {
            switch (Kind)
            {
                case ReferenceKind.Id:
                    return base.ToString() + string.Format("  Ref to Id: {0:X8}\r\n", Id);
                case ReferenceKind.TechName:
                    return base.ToString() + string.Format("  Ref to TechName: {0}\r\n", TechName);
                case ReferenceKind.Guid:
                default:
                    return base.ToString();
            }
        }
    }
}
