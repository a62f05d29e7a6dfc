/*
 * Defines where a section shows its preview image: disabled, left or right.
 */
namespace ZenreLio.Notes
{
    public enum SectionPreviewImageMode
    {
        Disabled,
        Left,
        Right
    }
}
