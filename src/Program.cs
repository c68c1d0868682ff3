using System;
using System.Windows.Forms;

namespace AlveNor
{
    static class Program
    {
        /// <summary>
        /// Punto de entrada principal para la aplicación. El argumento "cliente" abre
        /// FormPrincipalCliente; sin él, FormPrincipalServer.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (args.Length > 0 && args[0] == "cliente")
                Application.Run(new FormPrincipalCliente());
            else
                Application.Run(new FormPrincipalServer());
        }
    }
}
