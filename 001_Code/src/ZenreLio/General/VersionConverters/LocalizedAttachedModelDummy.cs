/*
 * Empty conversion placeholder; everything it has comes from ConversionModelDummy.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;
using ZalreZo.StaticUtils;

namespace ZenreLio.General.VersionConverters
{
    public class LocalizedAttachedModelDummy : ConversionModelDummy
    {
    }
}
