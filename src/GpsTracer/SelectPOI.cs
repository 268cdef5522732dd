/*
 * Builds a 240 by 240 panel, scaled by r, where the user names a point of interest. Pressing the
 * save button hands the held camera record and the typed name to the subscribers of the static
 * Save event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GpsTracer
{
    /// <summary>
    /// Панель точки интереса: название и кнопка сохранения
    /// </summary>
    public class SelectPOI : UserControl
    {
        /// <summary>
        /// Save is static, so its handlers are shared by every SelectPOI.
        /// </summary>
        public delegate void ClickSave(speedcam sc, String name);
        public static event ClickSave Save;

        private speedcam sc;
        private TextBox tname;

        public SelectPOI(speedcam sc, int r)
        {
            this.sc = sc;
            this.Location = new Point(0, 0);
            this.Size = new Size(240 * r, 240 * r);

            Label lname = new Label();
            lname.Location = new Point(0, 0);
            lname.Size = new Size(240 * r, 40 * r);
            lname.Text = "Название точки:";

            this.tname = new TextBox();
            this.tname.Location = new Point(0, 40 * r);
            this.tname.Size = new Size(240 * r, 40 * r);

            Button bsave = new Button();
            bsave.Location = new Point(80 * r, 160 * r);
            bsave.Size = new Size(80 * r, 80 * r);
            bsave.Text = "Сохранить";
            bsave.Click += new System.EventHandler(this.save_Click);

            this.Controls.Add(lname);
            this.Controls.Add(this.tname);
            this.Controls.Add(bsave);
        }

        private void save_Click(object sender, EventArgs e)
        {
            // The name is passed exactly as typed, with no trimming or check, so an empty box
            // gives an empty name.
            Save(sc, tname.Text);
        }
    }
}
