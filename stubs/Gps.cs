// Stand-in for the Windows Mobile GPS Intermediate Driver and its managed wrapper (the Gps class
// of Microsoft.WindowsMobile.Samples.Location), which exist only on the PDA. Open() plays the
// text file named by the environment variable GPS_POSITIONS as the device would send fixes: one
// line "latitude longitude speed_knots heading" (dots) a second.
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Microsoft.WindowsMobile.Samples.Location
{
    public delegate void LocationChangedEventHandler(object sender, LocationChangedEventArgs args);
    public delegate void DeviceStateChangedEventHandler(object sender, DeviceStateChangedEventArgs args);

    /// <summary>
    /// Empty in this stub, unlike the sample library's GpsDeviceState, which reports the device's
    /// friendly name and its device and service states.
    /// </summary>
    public class GpsDeviceState
    {
    }

    public class DeviceStateChangedEventArgs : EventArgs
    {
        public DeviceStateChangedEventArgs(GpsDeviceState deviceState)
        {
            DeviceState = deviceState;
        }

        public GpsDeviceState DeviceState { get; private set; }
    }

    public class GpsPosition
    {
        public double Latitude;
        public double Longitude;
        public double Speed;
        public double Heading;
        public DateTime Time;
        public bool LatitudeValid;
        public bool LongitudeValid;
        public bool SpeedValid;
        public bool HeadingValid;
        public bool TimeValid;
    }

    public class Gps
    {
        public event LocationChangedEventHandler LocationChanged;
        public event DeviceStateChangedEventHandler DeviceStateChanged;

        public bool Opened { get; private set; }

        public void Open()
        {
            Opened = true;
            Thread th = new Thread(Play);
            th.IsBackground = true;
            th.Start();
        }

        /// <summary>
        /// In this stub Close only clears Opened, so one more fix may arrive after the current
        /// one-second wait; the library's Close releases the driver handle.
        /// </summary>
        public void Close()
        {
            Opened = false;
        }

        private void Play()
        {
            DeviceStateChanged(this, new DeviceStateChangedEventArgs(new GpsDeviceState()));
            String file = Environment.GetEnvironmentVariable("GPS_POSITIONS");
            if (file == null)
                return;
            foreach (String line in File.ReadAllLines(file))
            {
                Thread.Sleep(1000);
                if (!Opened)
                    return;
                String[] f = line.Split(' ');
                double[] v = new double[4];
                bool ok = f.Length == 4;
                for (int i = 0; ok && i < 4; i++)
                    ok = double.TryParse(f[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i]);
                if (!ok)
                    continue;
                GpsPosition p = new GpsPosition();
                p.Latitude = v[0];
                p.Longitude = v[1];
                p.Speed = v[2];
                p.Heading = v[3];
                p.Time = DateTime.UtcNow;
                p.LatitudeValid = p.LongitudeValid = p.SpeedValid = p.HeadingValid = p.TimeValid = true;
                LocationChanged(this, new LocationChangedEventArgs(p));
            }
        }
    }
}
