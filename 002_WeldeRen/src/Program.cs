using System.ServiceProcess;

namespace WeldeRen
{
    internal static class Program
    {
        /// <summary>
        /// Ponto de entrada principal para o aplicativo.
        /// </summary>
        private static void Main()
        {
            ServiceBase[] ServicesToRun = new ServiceBase[] 
			{ 
				new ServicePrincipal() 
			};
            // Blocks until the service stops; it must be started by the service manager.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
