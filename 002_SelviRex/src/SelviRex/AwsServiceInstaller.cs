/*
 * Installer that registers the service under the names and description from AwsService, running as
 * LocalSystem and depending on the Workstation service.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using Elravo.ServiceApi;
using ZalreZo.Manifests;
using Microsoft.Win32;

namespace SelviRex
{
  [RunInstaller(true)]
  public class AwsServiceInstaller : EasyServiceInstaller
  {
    private IContainer components;

    public AwsServiceInstaller()
    {
      InitializeComponent();
    }

    public override void SetProperties()
    {
      ServiceName = AwsService.AppTechName;
      ServiceDisplayName = AwsService.AppDisplayName;
      ServiceDescription = AwsService.AppDescription; 
      ServiceAccount = ServiceAccount.LocalSystem;
      // LanmanWorkstation is the Windows Workstation service; the service control manager starts
      // it before this service.
      Dependencies = new String[] { "LanmanWorkstation" };
    }

    protected override void Dispose(bool disposing)
    {
      // Components are released only on explicit disposal, not during finalization.
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new Container();
    }

  }
}

/*EOF*/
