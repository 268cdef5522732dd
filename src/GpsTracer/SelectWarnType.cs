/*
 * Builds the main square panel of seven buttons, each carrying a warning-type code, and turns a
 * button press into that code on the static MyClick event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GpsTracer
{
    /// <summary>
    /// Главная панель выбора типа предупреждения: 1, 2, 4, 5 - камеры, 3 - засада, 0 - POI,
    /// 255 - ближайшие камеры
    /// </summary>
    public class SelectWarnType : UserControl
    {
        public delegate void ClickSelectType(Byte i);
        public static event ClickSelectType MyClick;

        public SelectWarnType(int size)
        {
            this.Location = new Point(0, 0);
            this.Size = new Size(size, size);
            // r is size / 240 in integer division, so 480 gives 2, and any size under 240 gives 0
            // and zero-size buttons.
            AddButtons(this, size / 240, new Byte[] { 1, 2, 4, 5, 3, 0, 255 },
                new String[] { "1", "2", "4", "5", "Засада", "POI", "Камеры рядом" }, new EventHandler(this.b_Click));
        }

        /// <summary>
        /// Кнопки 80*r по три в ряд, код в Tag
        /// </summary>
        internal static void AddButtons(Control panel, int r, Byte[] codes, String[] texts, EventHandler click)
        {
            for (int i = 0; i < codes.Length; i++)
            {
                Button b = new Button();
                // i % 3 is the column and i / 3 the row: the fifth button, i = 4, lands at (80r,
                // 80r).
                b.Location = new Point((i % 3) * 80 * r, (i / 3) * 80 * r);
                b.Size = new Size(80 * r, 80 * r);
                b.Text = texts[i];
                b.Tag = codes[i];
                b.Click += click;
                panel.Controls.Add(b);
            }
        }

        private void b_Click(object sender, EventArgs e)
        {
            // Tag holds a boxed Byte, so it must be unboxed as Byte exactly.
            MyClick((Byte)((Button)sender).Tag);
        }
    }
}
