/*
 * Registers Jump's TargetPinReference with the base reference custodian, passing TargetPinAlive
 * three times and the DisplayName and TargetPinLabel names.
 */
using Elravo.ModelFramework.Custodian;

namespace ZenreLio.Story.Tools
{
  [Custodian(typeof(Jump))]
  public class JumpTargetReferenceCustodian : ObservableModelReferenceCustodianBase
  {
    public JumpTargetReferenceCustodian()
      : base(new[] { new Handler("TargetPinReference", "TargetPinAlive", "TargetPinAlive", "TargetPinAlive", new[] { "DisplayName", "TargetPinLabel" }) })
    {
    }
  }
}
