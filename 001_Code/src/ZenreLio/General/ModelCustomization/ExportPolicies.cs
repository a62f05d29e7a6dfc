/*
 * Declares export policy flags. NoExport is 0, and All equals XmlExport, which is 1.
 */
namespace ZenreLio.General.ModelCustomization
{
    [System.Flags]
    public enum ExportPolicies
    {
        NoExport = 0x00,
        XmlExport = 0x01,

        All = XmlExport
    }
}
