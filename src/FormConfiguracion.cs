/*
 * Shows the server address stored in application settings, lets the user save a new one, and lists
 * the prompt log passed in by the main forms. The main forms read the saved address the next time
 * they connect.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace AlveNor
{
    public partial class FormConfiguracion : Form
    {
        private string[] eventos;
        private int indiceEvento;
        public FormConfiguracion(String[] eventos, int indiceEvento)
        {
            this.eventos = eventos;
            this.indiceEvento = indiceEvento;
            InitializeComponent();
        }

        private void FormConfiguracion_Load(object sender, EventArgs e)
        {
            textBoxServidor.Text = Properties.Settings.Default.servidor;
            muestraEventos();
        }

        private void muestraEventos()
        {
            StringBuilder sb = new StringBuilder();
            // The log is a ring whose next write slot is indiceEvento, so reading from there to
            // the end and then from 0 gives oldest-to-newest order. Empty slots are skipped, so a
            // log that has not yet filled shows only the prompts written so far.
            for (int i = indiceEvento; i < eventos.Length; i++)
            {
                if (!string.IsNullOrEmpty(eventos[i]))
                {
                    sb.AppendLine(eventos[i]);
                }
            }
            for (int i = 0; i < indiceEvento; i++)
            {
                if (!string.IsNullOrEmpty(eventos[i]))
                {
                    sb.AppendLine(eventos[i]);
                }
            }
            textBoxLog.Text = sb.ToString();
        }

        private void ButtonGuardar_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.servidor = textBoxServidor.Text;
            Properties.Settings.Default.Save();
        }

        private void FormConfiguracion_Activated(object sender, EventArgs e)
        {
            // Appending text moves the caret to the end, which scrolls the log to its newest line.
            textBoxLog.AppendText(" ");
        }
    }
}
