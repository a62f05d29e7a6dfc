// Replacement of the maker's framework, written from this project's callers.
using System.Configuration.Install;
using System.ServiceProcess;

namespace Elravo.ServiceApi
{
    /// <summary>Installs one Windows service described by the properties that SetProperties sets.</summary>
    public abstract class EasyServiceInstaller : Installer
    {
        protected EasyServiceInstaller()
        {
            SetProperties();
            Installers.Add(new ServiceProcessInstaller { Account = ServiceAccount });
            Installers.Add(new ServiceInstaller
            {
                ServiceName = ServiceName,
                DisplayName = ServiceDisplayName,
                Description = ServiceDescription,
                ServicesDependedOn = Dependencies ?? new string[0]
            });
        }

        protected string ServiceName { get; set; }

        protected string ServiceDisplayName { get; set; }

        protected string ServiceDescription { get; set; }

        protected ServiceAccount ServiceAccount { get; set; }

        protected string[] Dependencies { get; set; }

        /// <summary>Sets the service properties; called by the constructor.</summary>
        public abstract void SetProperties();
    }
}
