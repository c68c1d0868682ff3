/*
 * Runs a fingerprint-reader window that sends each scan to a WebSocket server and follows the
 * server's show and hide commands. The DPFP capture object calls back into the form. OnComplete
 * hands the sample to Procesar, which draws it through ConvierteCaptura and MuestraImagen and
 * sends the displayed image as base64 PNG inside JSON. Every status message goes through SetPrompt
 * into a 3600-entry ring that F12 shows in FormConfiguracion. A one-second timer and the message
 * handler share the inactivo counter to ping and to close a silent socket, and the Closed handler
 * counts down and reconnects. Load must run Init before Start, then conectarWebsocket.
 */
using DPFP;
using DPFP.Capture;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using WebSocket4Net;

namespace AlveNor
{
    public partial class FormPrincipalCliente : Form, DPFP.Capture.EventHandler
    {
        /// <summary>
        /// Created once by Init. It stays null if construction throws, and then Start and Stop do
        /// nothing.
        /// </summary>
        private Capture Captura;
        /// <summary>
        /// Replaced by a new instance on every reconnection, so handlers act on the latest socket
        /// through this field.
        /// </summary>
        private WebSocket ws;
        /// <summary>
        /// Timer ticks, one per second, since the socket opened or last received a message.
        /// </summary>
        private long inactivo = 0;
        /// <summary>
        /// At every fifth idle tick a PING is sent.
        /// </summary>
        private const int periodoPing = 5;
        /// <summary>
        /// With no message after the PING at tick 5, the socket is closed at tick 7, which gives
        /// the server two seconds to answer.
        /// </summary>
        private const int periodoRespuesta = 7;
        /// <summary>
        /// The countdown runs from 7 down to 0 inclusive, so about eight seconds pass before
        /// reconnecting.
        /// </summary>
        private const int periodoReconexion = 7;
        /// <summary>
        /// Ring buffer of prompts. Once it is full, each new prompt overwrites the oldest.
        /// </summary>
        private string[] eventos = new string[3600];
        /// <summary>
        /// The slot the next prompt goes into, which is also the oldest entry once the ring has
        /// wrapped.
        /// </summary>
        private int indiceEvento = 0;

        public FormPrincipalCliente()
        {
            InitializeComponent();
            // Turns off the WinForms cross-thread check, so reader and socket callbacks can set
            // the status label and picture box from their own threads.
            CheckForIllegalCrossThreadCalls = false;
        }

        #region "Eventos del Control Capture"

        /// <summary>
        /// The prompt is logged before processing, so it appears even if drawing or sending fails.
        /// </summary>
        public void OnComplete(object Capture, string ReaderSerialNumber, DPFP.Sample Huella)
        {
            SetPrompt("El dedo fue escaneado con éxito");
            Procesar(Huella);
        }

        public void OnFingerGone(object Capture, string ReaderSerialNumber)
        {
            SetPrompt("El dedo fue quitado del lector");
        }

        public void OnFingerTouch(object Capture, string ReaderSerialNumber)
        {
            SetPrompt("El lector fue tocado");
        }

        // Se llama cuando se conecta el lector de huellas al equipo
        public void OnReaderConnect(object Capture, string ReaderSerialNumber)
        {
            SetPrompt("El lector de huellas fue conectado");
        }

        // Se llama cuando se desconecta el lector de huellas del equipo
        public void OnReaderDisconnect(object Capture, string ReaderSerialNumber)
        {
            SetPrompt("El lector de huellas fue desconectado");
        }

        // Se llama si la calidad de las muestras capturadas son buenas/malas
        public void OnSampleQuality(object Capture, string ReaderSerialNumber, DPFP.Capture.CaptureFeedback CaptureFeedback)
        {
            // Any feedback other than Good is reported as poor quality.
            if (CaptureFeedback == DPFP.Capture.CaptureFeedback.Good)
                SetPrompt("La calidad de captura es buena");
            else
                SetPrompt("La calidad de captura no es buena");
        }

        #endregion

        #region "Loop"

        /// <summary>
        /// Init must come first, because Start does nothing while Captura is null. The socket opens
        /// last, after capture has started.
        /// </summary>
        private void FormPrincipal_Load(object sender, EventArgs e)
        {
            Init();
            Start();
            Text = Text + " - " + Tools.VersionLabel();
            conectarWebsocket();
        }

        private void maximizar()
        {
            // Waits 100 ms, then runs the hide-tray, minimize, show, restore and activate sequence
            // twice to bring the hidden window to the front with focus.
            System.Threading.Thread.Sleep(100);
            for (int i = 0; i <= 1; i++)
            {
                notifyIconTray.Visible = false;
                WindowState = FormWindowState.Minimized;
                Show();
                WindowState = FormWindowState.Normal;
                TopLevel = true;
                Update();
                Refresh();
                this.Activate();
                this.BringToFront();
                this.Focus();
            }
        }

        private void minimizar()
        {
            // The tray icon is shown before hiding, so a click on it can restore the window.
            notifyIconTray.Visible = true;
            this.Hide();
        }

        ///<Summary>Inicializar dispositivo</Summary>
        ///<remarks>Captura nueva y eventos de huellas</remarks>
        private void Init()
        {
            // Any exception here leaves Captura null and only logs a prompt, so the form still
            // opens without a reader.
            try
            {
                // Setting EventHandler to this form routes reader callbacks such as OnComplete
                // here.
                Captura = new Capture();
                if (Captura != null)
                {
                    //Se le asigna el manejador de eventos
                    Captura.EventHandler = this;
                }
                else
                {
                    SetPrompt("No se puede inicializar dispositivo");
                }
            }
            catch
            {
                SetPrompt("No se puede inicializar dispositivo");
            }
        }

        protected void Procesar(DPFP.Sample Huella)
        {
            //Crear un mapa de bits a partir de Sample obtenido
            MuestraImagen(ConvierteCaptura(Huella));
            // The copy is taken from the picture box, so the image sent is the rotated,
            // contrast-adjusted, circle-clipped version scaled to the box, 204 by 225 pixels as
            // laid out.
            Bitmap bmp = new Bitmap(pictureBoxHuella.Image);
            MemoryStream ms = new MemoryStream();
            bmp.Save(ms, ImageFormat.Png);
            byte[] byteImage = ms.ToArray();
            bmp.Dispose();
            ms.Dispose();
            // Base64 uses only letters, digits, '+', '/' and '=', so it can sit between JSON
            // quotes without escaping.
            String encBase64 = Convert.ToBase64String(byteImage);
            // A scan made while the socket is closed or reconnecting is drawn but not sent, and it
            // is not kept for later.
            if (ws != null && ws.State == WebSocketState.Open)
            {
                try
                {
                    SetPrompt("Enviando mensaje al servidor");
                    var json = "";
                    json += "{ ";
                    json += "\"type\": \"huella\"";
                    json += ",";
                    json += "\"mime\": \"image/png\"";
                    json += ",";
                    json += "\"huella\": \"" + encBase64 + "\"";
                    json += "} ";
                    // The text sent looks like { "type": "huella","mime": "image/png","huella":
                    // "<base64>"} .
                    ws.Send(json);
                }
                catch (Exception ex)
                {
                    SetPrompt("Error de comunicación, ingrese huella de nuevo: " + ex.Message);
                }
            }
            else
            {
                SetPrompt("La conexión con el servidor se cerró");
            }
        }

        protected void Start()
        {
            if (Captura != null)
                try
                {
                    // Failures are logged as prompts and not rethrown.
                    Captura.StartCapture();
                    SetPrompt("Puede comenzar a escanear");
                }
                catch
                {
                    SetPrompt("No se puede inicializar dispositivo");
                }
        }

        protected void Stop()
        {
            if (Captura != null)
                try
                {
                    // Stop is reached only when the form closes for a reason other than the user,
                    // so hiding to the tray keeps capturing.
                    Captura.StopCapture();
                }
                catch
                {
                    SetPrompt("No se pudo terminar captura de huellas");
                }
        }

        #endregion

        #region "Funciones"

        private void MuestraImagen(Bitmap bitmap)
        {
            // Rotates in place, raises contrast, clips to a circle and then scales to the box.
            // Each using disposes the previous stage's bitmap after the next one is assigned.
            bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
            using (Bitmap muestra = bitmap)
                bitmap = Tools.AdjustContrast(muestra, 16);
            using (Bitmap contraste = bitmap)
                bitmap = Tools.ClipToCircle(contraste);
            Size tamanio = pictureBoxHuella.Size;
            // The old image is disposed only after the new one is set, so the control never holds
            // a disposed image.
            Image anterior = pictureBoxHuella.Image;
            using (bitmap)
                pictureBoxHuella.Image = new Bitmap(bitmap, tamanio);
            if (anterior != null)
                anterior.Dispose();
        }

        ///<summary>
        /// El metodo devuelve el elemento del tipo Bitmap a partir de la muestra.
        ///</summary>
        protected Bitmap ConvierteCaptura(DPFP.Sample Huella)
        {
            DPFP.Capture.SampleConversion Convertor = new DPFP.Capture.SampleConversion();
            Bitmap bitmap = null;
            // The converter fills the bitmap through the ref parameter.
            Convertor.ConvertToPicture(Huella, ref bitmap);
            MemoryStream ms = new MemoryStream();
            bitmap.Save(ms, ImageFormat.Bmp);
            return bitmap;
        }

        protected void SetPrompt(string prompt)
        {
            // Example: after 3602 prompts indiceEvento is 2. Slots 0 and 1 hold the two newest
            // entries and slot 2 the oldest.
            // The reader's, the socket's and the UI thread all log here; the lock keeps the index in range.
            lock (eventos)
            {
                eventos[indiceEvento] = prompt;
                indiceEvento++;
                if (indiceEvento >= eventos.Length)
                {
                    indiceEvento = 0;
                }
            }
            // The label is set outside the lock, so when several threads log at once, whichever
            // sets it last stays on screen.
            toolStripStatusLabel.Text = prompt;
        }

        #endregion

        #region "Eventos Control"

        private void FormPrincipal_Resize(object sender, EventArgs e)
        {
            // Minimizing hides the window from the taskbar and leaves only the tray icon.
            if (WindowState == FormWindowState.Minimized)
            {
                this.Hide();
                notifyIconTray.Visible = true;
            }
        }

        private void NotifyIconTray_MouseClick(object sender, MouseEventArgs e)
        {
            maximizar();
        }

        private void FormPrincipal_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user close hides the form to the tray and cancels the close. Other reasons, such
            // as system shutdown, stop capture and let the form close.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                notifyIconTray.Visible = true;
                this.Hide();
                e.Cancel = true;
            }
            else
            {
                Stop();
            }
        }

        private void TimerPing_Tick(object sender, EventArgs e)
        {
            // Trace: the socket opens at tick 0, a PING goes out at 5, and with no reply the
            // socket is closed at 7 and the counter reset. Any received message or reopening
            // resets the counter first.
            inactivo++;

            if (ws.State == WebSocketState.Open)
            {
                if (inactivo > 0)
                {
                    try
                    {
                        if (inactivo % periodoPing == 0)
                        {
                            ws.Send("PING");
                        }
                        else if (inactivo % periodoRespuesta == 0)
                        {
                            // Closing raises Closed, whose handler counts down and reconnects.
                            ws.Close();
                            // resetear inactividad
                            inactivo = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        SetPrompt(ex.Message);
                    }
                }
            }
        }

        #endregion

        #region "WebSocket"

        private void conectarWebsocket()
        {
            // Reset before opening, so the timer does not judge the new socket by the old count.
            inactivo = 0;
            // The address is read from settings on each call, so a value saved in
            // FormConfiguracion applies from the next reconnection.
            ws = new WebSocket(Properties.Settings.Default.servidor);
            ws.Opened += new System.EventHandler(websocket_Opened);
            ws.Closed += new System.EventHandler(websocket_Closed);
            ws.MessageReceived += new EventHandler<MessageReceivedEventArgs>(websocket_MessageReceived);
            ws.Open();
            if (!timerPing.Enabled)
            {
                // Started once, it keeps running across reconnections.
                timerPing.Start();
            }
        }

        private void websocket_Opened(object sender, EventArgs e)
        {
            try
            {
                // The identification message is the first thing sent on every open.
                ws.Send(mensajeIdentificacion());
                SetPrompt("Conexión establecida");
                // Restablecer inactividad
                inactivo = 0;
            }
            catch (Exception ex)
            {
                SetPrompt(ex.Message);
            }
        }

        private String mensajeIdentificacion()
        {
            var json = "";
            json += "{ ";
            json += "\"type\": \"connect\"";
            json += ",";
            json += "\"identifier\": ";
            json += "{ ";
            // Example for a machine named PC01: { "type": "connect","identifier": { "name":
            // "PC01","type": "lector" } } .
            json += "\"name\": \"" + Environment.MachineName + "\"";
            json += ",";
            json += "\"type\": \"lector\" ";
            json += "} ";
            json += "} ";
            return json;
        }

        private void websocket_Closed(object sender, EventArgs e)
        {
            SetPrompt("Conexión cerrada");
            // Logs 7 down to 1 and then "Reconectando...", sleeping one second each time, which
            // blocks the calling thread for about eight seconds.
            for (var segundos = periodoReconexion; segundos >= 0; segundos--)
            {
                if (segundos == 0)
                {
                    SetPrompt("Reconectando...");
                }
                else
                {
                    SetPrompt("Intentando conectar en " + segundos);
                }
                System.Threading.Thread.Sleep(1000);
            }
            conectarWebsocket();
        }

        private void websocket_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            // Builds a date on day one holding the current time of day, only to format it, e.g.
            // 14:05:09.
            var tiempo = new DateTime(DateTime.Now.TimeOfDay.Ticks);
            // Any message counts as activity, not only PONG.
            inactivo = 0;
            SetPrompt(tiempo.ToString("H:mm:ss") + " Mensaje recibido " + e.Message);
            // Commands are matched exactly and case-sensitively. Other text is only logged.
            if (e.Message == "MINIMIZAR")
            {
                pictureBoxHuella.Image = null;
                pictureBoxHuella.Update();
                // Invoke runs minimizar on the UI thread and waits for it to finish.
                Invoke(new MethodInvoker(minimizar));
            }
            if (e.Message == "MAXIMIZAR")
            {
                pictureBoxHuella.Image = null;
                pictureBoxHuella.Update();
                Invoke(new MethodInvoker(maximizar));
            }
            if (e.Message == "PING")
            {
                try
                {
                    ws.Send("PONG");
                }
                catch (Exception ex)
                {
                    SetPrompt(ex.Message);
                }
            }
        }


        private void FormPrincipal_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F12)
            {
                // Passes the live log array and the current index. The dialog reads them once on
                // load, so prompts logged while it is open are not shown.
                FormConfiguracion formConfiguracion = new FormConfiguracion(eventos, indiceEvento);
                formConfiguracion.ShowDialog();
                formConfiguracion.Dispose();
            }
        }

        #endregion

    }
}
