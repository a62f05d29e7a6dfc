namespace ZalreZo.Data
{
    /// <summary>
    /// Span of an item in a text.
    /// </summary>
    public interface ITextOffset
    {
        int StartPosition { get; }

        int Length { get; }
    }
}
