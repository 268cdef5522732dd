/*
 * Builds a 240 by 240 panel, scaled by r, that edits one camera before it is saved. The panel
 * holds a label with the camera's type and direction, -10 and +10 buttons around the speed, a
 * combo for the direction type and an ENTER button. Each speed press writes to the held sc at once
 * and redraws the label. The direction type is copied only on ENTER, which then hands sc to the
 * subscribers of the static Save event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GpsTracer
{
    /// <summary>
    /// Панель детализации камеры или засады: ограничение скорости с шагом 10 и тип направления,
    /// ENTER сохраняет
    /// </summary>
    public class SelectDetal : UserControl
    {
        /// <summary>
        /// Save is static, so one set of handlers serves every SelectDetal instance, and it is
        /// raised with the edited sc.
        /// </summary>
        public delegate void ClickSave(speedcam sc);
        public static event ClickSave Save;

        private speedcam sc;
        private Label lspeed;
        private ComboBox cdir;

        public SelectDetal(speedcam sc, int r)
        {
            this.sc = sc;
            this.Location = new Point(0, 0);
            this.Size = new Size(240 * r, 240 * r);

            Label ltype = new Label();
            ltype.Location = new Point(0, 0);
            ltype.Size = new Size(240 * r, 80 * r);
            ltype.Text = "Тип: " + sc.TYPE + "\nНаправление: " + sc.DIR + "°";

            Button bminus = new Button();
            bminus.Location = new Point(0, 80 * r);
            bminus.Size = new Size(80 * r, 80 * r);
            bminus.Text = "-10";
            bminus.Click += new System.EventHandler(this.minus_Click);

            this.lspeed = new Label();
            this.lspeed.Location = new Point(80 * r, 80 * r);
            this.lspeed.Size = new Size(80 * r, 80 * r);
            this.lspeed.TextAlign = ContentAlignment.MiddleCenter;
            this.lspeed.Text = sc.SPEED + " км/ч";

            Button bplus = new Button();
            bplus.Location = new Point(160 * r, 80 * r);
            bplus.Size = new Size(80 * r, 80 * r);
            bplus.Text = "+10";
            bplus.Click += new System.EventHandler(this.plus_Click);

            // DirType файла камер: 0 - все направления, 1 - одно, 2 - оба
            this.cdir = new ComboBox();
            this.cdir.Location = new Point(0, 160 * r);
            this.cdir.Size = new Size(160 * r, 20 * r);
            this.cdir.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cdir.Items.AddRange(new Object[] { "Все направления", "В одну сторону", "В обе стороны" });
            // The combo's items follow the order of the DirType codes, so TYDIR is used directly
            // as the index; a value outside 0 to 2 makes the ComboBox throw.
            this.cdir.SelectedIndex = sc.TYDIR;

            Button benter = new Button();
            benter.Location = new Point(160 * r, 160 * r);
            benter.Size = new Size(80 * r, 80 * r);
            benter.Text = "ENTER";
            benter.Click += new System.EventHandler(this.enter_Click);

            this.Controls.Add(ltype);
            this.Controls.Add(bminus);
            this.Controls.Add(this.lspeed);
            this.Controls.Add(bplus);
            this.Controls.Add(this.cdir);
            this.Controls.Add(benter);
        }

        private void minus_Click(object sender, EventArgs e)
        {
            // Speed stays above 0: from 20 it goes to 10 and at 10 it stays, while a value not on
            // the tens, such as 15, still drops to 5.
            if (sc.SPEED > 10)
                sc.SPEED -= 10;
            lspeed.Text = sc.SPEED + " км/ч";
        }

        private void plus_Click(object sender, EventArgs e)
        {
            // There is no upper bound here.
            sc.SPEED += 10;
            lspeed.Text = sc.SPEED + " км/ч";
        }

        private void enter_Click(object sender, EventArgs e)
        {
            sc.TYDIR = cdir.SelectedIndex;
            Save(sc);
        }
    }
}
