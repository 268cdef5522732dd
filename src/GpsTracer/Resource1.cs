using System;
using System.Drawing;

namespace GpsTracer
{
    /// <summary>
    /// Картинки кнопок и индикатора, встроенные в сборку (Resources/*.png: заглушки одного цвета).
    /// </summary>
    internal class Resource1
    {
        internal static Bitmap RED { get { return Load("RED"); } }
        internal static Bitmap exit { get { return Load("exit"); } }
        internal static Bitmap satoff { get { return Load("satoff"); } }
        internal static Bitmap saton { get { return Load("saton"); } }

        private static Bitmap Load(String name)
        {
            return new Bitmap(typeof(Resource1).Assembly.GetManifestResourceStream(name + ".png"));
        }
    }
}
