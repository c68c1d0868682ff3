namespace AlveNor
{
    partial class FormPrincipalCliente
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPrincipalCliente));
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStripEstado = new System.Windows.Forms.StatusStrip();
            this.pictureBoxHuella = new System.Windows.Forms.PictureBox();
            this.notifyIconTray = new System.Windows.Forms.NotifyIcon(this.components);
            this.timerPing = new System.Windows.Forms.Timer(this.components);
            this.statusStripEstado.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHuella)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // statusStripEstado
            // 
            this.statusStripEstado.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
            this.statusStripEstado.Location = new System.Drawing.Point(0, 319);
            this.statusStripEstado.Name = "statusStripEstado";
            this.statusStripEstado.Size = new System.Drawing.Size(335, 22);
            this.statusStripEstado.TabIndex = 0;
            // 
            // pictureBoxHuella
            // 
            this.pictureBoxHuella.BackColor = System.Drawing.Color.White;
            this.pictureBoxHuella.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxHuella.Location = new System.Drawing.Point(65, 62);
            this.pictureBoxHuella.Name = "pictureBoxHuella";
            this.pictureBoxHuella.Size = new System.Drawing.Size(204, 225);
            this.pictureBoxHuella.TabIndex = 1;
            this.pictureBoxHuella.TabStop = false;
            // 
            // notifyIconTray
            // 
            this.notifyIconTray.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.notifyIconTray.BalloonTipText = "Lector de Huellas";
            this.notifyIconTray.BalloonTipTitle = "Interfaz";
            this.notifyIconTray.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIconTray.Icon")));
            this.notifyIconTray.Text = "Lector Huella";
            this.notifyIconTray.MouseClick += new System.Windows.Forms.MouseEventHandler(this.NotifyIconTray_MouseClick);
            // 
            // timerPing
            // 
            this.timerPing.Interval = 1000;
            this.timerPing.Tick += new System.EventHandler(this.TimerPing_Tick);
            // 
            // FormPrincipal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(335, 341);
            this.Controls.Add(this.pictureBoxHuella);
            this.Controls.Add(this.statusStripEstado);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FormPrincipal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Firma con Huella";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormPrincipal_FormClosing);
            this.Load += new System.EventHandler(this.FormPrincipal_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormPrincipal_KeyDown);
            this.Resize += new System.EventHandler(this.FormPrincipal_Resize);
            this.statusStripEstado.ResumeLayout(false);
            this.statusStripEstado.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHuella)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.StatusStrip statusStripEstado;
        private System.Windows.Forms.PictureBox pictureBoxHuella;
        private System.Windows.Forms.NotifyIcon notifyIconTray;
        private System.Windows.Forms.Timer timerPing;
    }
}
