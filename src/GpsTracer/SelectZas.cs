using System;
using System.Drawing;
using System.Windows.Forms;

namespace GpsTracer
{
    /// <summary>
    /// Панель выбора типа засады: коды 101 - 106
    /// </summary>
    public class SelectZas : UserControl
    {
        public delegate void ClickSelectType(Byte i);
        public static event ClickSelectType MyClick;

        public SelectZas(Byte r)
        {
            this.Location = new Point(0, 0);
            this.Size = new Size(240 * r, 240 * r);
            SelectWarnType.AddButtons(this, r, new Byte[] { 101, 102, 103, 104, 105, 106 },
                new String[] { "101", "102", "103", "104", "105", "106" }, new EventHandler(this.b_Click));
        }

        private void b_Click(object sender, EventArgs e)
        {
            // Form1.WarnType_Click не скрывает эту панель, а она лежит поверх панели детализации.
            this.Visible = false;
            MyClick((Byte)((Button)sender).Tag);
        }
    }
}
