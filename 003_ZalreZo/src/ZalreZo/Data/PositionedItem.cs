namespace ZalreZo.Data
{
    /// <summary>
    /// Item with a line and column position in a text (both 1-based).
    /// </summary>
    public interface IPositionedItem
    {
        int LineNumber { get; }

        int ColumnNumber { get; }
    }

    /// <summary>
    /// Base of items that keep their own position.
    /// </summary>
    public abstract class PositionedItem : IPositionedItem
    {
        protected int mLineNumber;

        protected int mColumnNumber;

        protected PositionedItem()
        {
        }

        protected PositionedItem(int aLineNumber, int aColumnNumber)
        {
            mLineNumber = aLineNumber;
            mColumnNumber = aColumnNumber;
        }

        public int LineNumber
        {
            get { return mLineNumber; }
        }

        public int ColumnNumber
        {
            get { return mColumnNumber; }
        }
    }
}
