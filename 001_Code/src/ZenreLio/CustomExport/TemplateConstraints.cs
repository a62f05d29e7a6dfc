/*
 * Defines two constraint values: with no template (0) or with selected templates (1).
 */
namespace ZenreLio.CustomExport
{
    public enum TemplateConstraints
    {
        WithNoTemplate = 0,
        WithSelectedTemplates = 1,
    }
}
