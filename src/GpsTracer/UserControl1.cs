/*
 * Builds one 240 by 80 row, scaled by r, for a nearby camera. It shows the distance passed in, the
 * camera's type and speed, and its angle to the given course, plus a delete button that raises the
 * static MyRET event with this row's camera.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GpsTracer
{
    /// <summary>
    /// Строка ближайшей камеры: расстояние, тип, скорость, угол к курсу и кнопка удаления
    /// </summary>
    public class UserControl1 : UserControl
    {
        public delegate void MyClick(speedcam sc);
        public static event MyClick MyRET;

        private speedcam sc;

        public UserControl1(int distance, speedcam sc, int dir, int r)
        {
            this.sc = sc;
            this.Size = new Size(240 * r, 80 * r);

            // Folds the difference into 0 to 180: camera 350 and course 10 give 340, then 360 -
            // 340 = 20.
            int angle = Math.Abs(sc.DIR - dir) % 360;
            if (angle > 180)
                angle = 360 - angle;

            Label ltext = new Label();
            ltext.Location = new Point(0, 0);
            ltext.Size = new Size(160 * r, 80 * r);
            ltext.Text = distance + " м\nТип " + sc.TYPE + ", " + sc.SPEED + " км/ч\nУгол к курсу: " + angle + "°";

            Button bdel = new Button();
            bdel.Location = new Point(160 * r, 0);
            bdel.Size = new Size(80 * r, 80 * r);
            bdel.Text = "Удалить";
            bdel.Click += new System.EventHandler(this.del_Click);

            this.Controls.Add(ltext);
            this.Controls.Add(bdel);
        }

        private void del_Click(object sender, EventArgs e)
        {
            MyRET(sc);
        }
    }
}
