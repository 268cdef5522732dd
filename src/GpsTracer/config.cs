/*
 * Builds the settings panel from the current port, baud rate and camera file, and lets the user
 * edit them. On Save it overwrites the settings file, then raises the static Save event. The port
 * box is an editable combo, so besides the listed API and Demo any port name can be typed. The
 * baud rate and file are free text, and nothing here checks them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace GpsTracer
{
    /// <summary>
    /// Панель настроек: порт ("API", "Demo" или имя порта), скорость порта и файл камер.
    /// Сохранение пишет HD.cfg, настройки действуют со следующего запуска.
    /// </summary>
    public class config : UserControl
    {
        public delegate void ClickSave();
        public static event ClickSave Save;

        private String confFile;
        private ComboBox cport;
        private TextBox tbaudRate;
        private TextBox tfile;

        public config(Byte r, String port, String baudRate, String outFile, String confFile)
        {
            this.confFile = confFile;
            this.Location = new Point(0, 0);
            this.Size = new Size(240 * r, 240 * r);

            Label lport = new Label();
            lport.Location = new Point(0, 0);
            lport.Size = new Size(80 * r, 40 * r);
            lport.Text = "Порт";

            this.cport = new ComboBox();
            this.cport.Location = new Point(80 * r, 0);
            this.cport.Size = new Size(160 * r, 40 * r);
            this.cport.Items.AddRange(new Object[] { "API", "Demo" });
            // Setting Text rather than SelectedIndex keeps a port name that is not in the list.
            this.cport.Text = port;

            Label lbaudRate = new Label();
            lbaudRate.Location = new Point(0, 40 * r);
            lbaudRate.Size = new Size(80 * r, 40 * r);
            lbaudRate.Text = "Скорость";

            this.tbaudRate = new TextBox();
            this.tbaudRate.Location = new Point(80 * r, 40 * r);
            this.tbaudRate.Size = new Size(160 * r, 40 * r);
            // The rate stays a string, and a non-number is written as is.
            this.tbaudRate.Text = baudRate;

            Label lfile = new Label();
            lfile.Location = new Point(0, 80 * r);
            lfile.Size = new Size(80 * r, 40 * r);
            lfile.Text = "Файл камер";

            this.tfile = new TextBox();
            this.tfile.Location = new Point(80 * r, 80 * r);
            this.tfile.Size = new Size(160 * r, 40 * r);
            this.tfile.Text = outFile;

            Button bsave = new Button();
            bsave.Location = new Point(80 * r, 160 * r);
            bsave.Size = new Size(80 * r, 80 * r);
            bsave.Text = "Сохранить";
            bsave.Click += new System.EventHandler(this.save_Click);

            this.Controls.Add(lport);
            this.Controls.Add(this.cport);
            this.Controls.Add(lbaudRate);
            this.Controls.Add(this.tbaudRate);
            this.Controls.Add(lfile);
            this.Controls.Add(this.tfile);
            this.Controls.Add(bsave);
        }

        /// <summary>
        /// append is false, so each save replaces the whole file. The using block closes it before
        /// Save is raised, so a subscriber that reads the file sees both lines.
        /// </summary>
        private void save_Click(object sender, EventArgs e)
        {
            // Form1_Load читает первую строку как "порт:скорость", вторую как файл камер.
            using (StreamWriter sw = new StreamWriter(confFile, false, Encoding.Default))
            {
                // The first line joins port and rate with a colon, for example API and 9600 give
                // API:9600.
                sw.WriteLine(cport.Text + ":" + tbaudRate.Text);
                sw.WriteLine(tfile.Text);
            }
            Save();
        }
    }
}
