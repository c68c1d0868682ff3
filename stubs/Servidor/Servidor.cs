// Stand-in for the web application that the readers talk to: a WebSocket server that prints each
// message it receives, saves each huella as huella-N.png, answers PING with PONG and sends each line
// typed on its standard input to every connected reader.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Web.Script.Serialization;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace Servidor
{
    /// <summary>
    /// The static huella counter is bumped with Interlocked, so file numbers are shared across all
    /// sessions. Main mounts Lector at the address's path, broadcasts each input line to that
    /// service's sessions and stops the server when standard input ends.
    /// </summary>
    public class Lector : WebSocketBehavior
    {
        private static int huellas = 0;

        protected override void OnMessage(MessageEventArgs e)
        {
            if (e.Data == "PING")
            {
                Console.WriteLine("PING");
                Send("PONG");
                return;
            }
            Dictionary<string, object> mensaje = null;
            try
            {
                mensaje = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(e.Data);
            }
            catch (ArgumentException)
            {
            }
            if (mensaje != null && mensaje.ContainsKey("type") && (string)mensaje["type"] == "huella")
            {
                byte[] png = Convert.FromBase64String((string)mensaje["huella"]);
                string archivo = "huella-" + Interlocked.Increment(ref huellas) + ".png";
                File.WriteAllBytes(archivo, png);
                using (Image imagen = Image.FromStream(new MemoryStream(png)))
                    Console.WriteLine("huella {0} {1}x{2} -> {3}", mensaje["mime"], imagen.Width, imagen.Height, archivo);
            }
            else
            {
                Console.WriteLine(e.Data);
            }
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string direccion = args.Length > 0 ? args[0] : "ws://localhost:8080/";
            string ruta = new Uri(direccion).AbsolutePath;
            WebSocketServer servidor = new WebSocketServer(direccion);
            servidor.AddWebSocketService<Lector>(ruta);
            servidor.Start();
            Console.WriteLine("Escuchando en " + direccion);
            string linea;
            while ((linea = Console.ReadLine()) != null)
                servidor.WebSocketServices[ruta].Sessions.Broadcast(linea);
            servidor.Stop();
        }
    }
}
