/*
 * Raises a FlowFragment from version 5 to 6 using the default converter without instructions, so
 * no stored property is changed.
 */
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Story.VersionConverters
{
  [VersionConverter(typeof (FlowFragment))]
  public class FlowFragmentIncreaseVersionTo6Fix : DefaultVersionConverter
  {
    public override int GetFromVersion(TypeInfo aTypeInfo)
    {
      return 5;
    }

    public override int GetToVersion(TypeInfo aTypeInfo)
    {
      return 6;
    }

    public override TypeInfo TargetType
    {
      get { return null; }
    }
  }
}
