// Stand-in for ClickOnce deployment (System.Deployment.Application), which Mono does not have:
// the program is never ClickOnce-deployed here, so Tools.VersionLabel shows the assembly's version.
using System;

namespace System.Deployment.Application
{
    public class ApplicationDeployment
    {
        public static bool IsNetworkDeployed
        {
            get { return false; }
        }

        public static ApplicationDeployment CurrentDeployment
        {
            get { throw new InvalidOperationException("The application is not ClickOnce-deployed."); }
        }

        public Version CurrentVersion { get; private set; }
    }
}
