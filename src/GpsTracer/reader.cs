/*
 * Reads NMEA $GPRMC lines on a background thread, from a serial port or, in demo mode, from a
 * generated line every second, and reports them through dataReceived. The thread first reports "O"
 * once its source is open or "P" if opening fails, then for each $GPRMC line passes on the status
 * field, with a parsed fix when it is "A". Thread, port and settings live in static fields, so
 * every instance shares one thread and one port. stop clears the run flag, closes the port and
 * aborts the thread, and the next start builds a new thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Globalization;
using System.IO.Ports;

namespace GpsTracer
{
    public class reader
    {
        // объявление события
 
        public delegate void DataReceivedEventHandler(speedcam data, String pr);
        // источник события
               
        public event DataReceivedEventHandler dataReceived;

        /// <summary>
        /// Static, so a second reader instance would overwrite and share these settings.
        /// </summary>
        private static Thread m_th = null;
        private static bool m_run = false;
        private static SerialPort m_serialPort1;
        public static string str;
        private static string m_port;
        private static string m_baudRate;
        private static bool m_demo;
 
        
        /// <summary>
        /// Holds longitude and latitude alternately for the heading derived from fixes 15 packets
        /// apart.
        /// </summary>
        Queue<double> que = new Queue<double>();

        public reader(string port,string baudRate)
        {
            m_port =port;
            m_baudRate=baudRate;
        }

        /// <summary>
        /// Запуск
        /// </summary>
        /// <param name="demo"></param>
        public void start(bool demo)
        {

            m_demo = demo;
            // The port name "Demo" forces demo mode whatever the caller passes.
            if (m_port == "Demo")
            {
                demo = true;
                m_demo = demo;
            }
            // A new thread and, outside demo mode, a SerialPort are created only when none exists;
            // stop sets m_th to null so the next start builds a fresh thread.
            if (m_th == null)
            {
                // This if governs only the port-creation block below; the thread is created in
                // both modes.
                if (!demo)

                if (m_serialPort1 == null)
                {

                    m_serialPort1 = new SerialPort(m_port);
                    // An empty or non-numeric rate makes Int32.Parse throw here.
                    m_serialPort1.BaudRate = Int32.Parse(m_baudRate);
                    
                    // Set the read/write timeouts
                    m_serialPort1.ReadTimeout = 1000;

                }
                m_th = new Thread(new ThreadStart(methodTh));
            }
            m_run = true;
            m_th.Start();
        }


        /// <summary>
        /// Остановка
        /// </summary>
        public void stop()
        {
            m_run = false;
            if(!m_demo)
            if (m_serialPort1 != null)
            {
                m_serialPort1.Close();
            }

            // Called from the reader's own thread (parse on "P"), m_run false ends the loop.
            if (m_th != null && m_th != Thread.CurrentThread)
            {
                m_th.Abort();
                m_th = null;
            }

            
        }
               
        /// <summary>
        /// Процедура анализа потка
        /// </summary>
        private void methodTh()
        {
            int i;
            int M;
            string[] comanda = new string[10];
            int[] poz = new int[10];
            speedcam frgps = new speedcam();
            speedcam TempGPS = new speedcam();

            //Привязка пор та
            if (!m_demo)
            {
                // If the port is already open, neither "O" nor "P" is reported.
                if (!m_serialPort1.IsOpen)
                try
                {
                    m_serialPort1.Open();
                    if (m_serialPort1.IsOpen)
                                dataReceived(frgps, "O");
                }
                catch (Exception)
                {

                        dataReceived(frgps, "P");
                }
            }
            else
            {
                dataReceived(frgps, "O");
            }

            // Цикл чтения потока пакетов
            while(m_run)
            {

                try
                {
                    if (!m_demo)
                        str = m_serialPort1.ReadLine();
                    else
                    {
                        str = randomString();
                        Thread.Sleep(1000);
                    }
                }
                catch
                {
                    // Any read failure, such as a timeout or a closed port, waits 200 ms and
                    // retries while m_run holds.
                    Thread.Sleep(200);
                    continue;
                }
                // Только нам нужные данные
                if (str.Length < 6 || String.Compare(str.Substring(0, 6), "$GPRMC") != 0)
                {
                    continue;   // проверка на GPRMC семпл
                }

                //разборка пакета на части
                poz[0] = 0;
                i = 1;
                do
                {
                    poz[i] = str.Substring(poz[i - 1]).IndexOf(',');
                    if (poz[i] >= 0)
                    {
                        M = poz[i];
                        poz[i] = poz[i] + poz[i - 1] + 1;
                        comanda[i - 1] = str.Substring(poz[i - 1], M);
                    }
                    i = i + 1;
                } while ((poz[i - 1] >= 0) & (i < 10));


                if (! "A".Equals(comanda[2]))
                {
                    // A status other than "A", or none in a line cut before it, is passed on
                    // without updating the position.
                    dataReceived(frgps, comanda[2]);
                    continue;
                }


                try
                {
                    // TYPE 100 and ID "0" mark a live fix rather than a stored entry.
                    frgps.TYPE = 100;
                    frgps.TYDIR = 0;

                    //Конвертор формата
                    frgps.ID = "0";

                    // double.Parse uses the current culture, so the dot becomes its decimal
                    // separator.
                    string ds = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                    comanda[3] = comanda[3].Replace(".", ds);
                    comanda[5] = comanda[5].Replace(".", ds);
                    comanda[7] = comanda[7].Replace(".", ds);
                    comanda[8] = comanda[8].Replace(".", ds);

                    // Empty speed or course fields count as zero.
                    if (comanda[7].Length == 0)
                        comanda[7] = "0";
                    if (comanda[8].Length == 0)
                        comanda[8] = "0";

                    // Latitude is ddmm.mmmm and longitude dddmm.mmmm: e.g. "03730.50" gives 37 +
                    // 30.50/60 = 37.5083; the hemisphere letters in fields 4 and 6 are not read.
                    frgps.N = double.Parse(comanda[3].Substring(0, 2));
                    frgps.N = frgps.N + (double.Parse(comanda[3].Substring(2)) / 60);

                    frgps.E = double.Parse(comanda[5].Substring(0, 3));
                    frgps.E = frgps.E + (double.Parse(comanda[5].Substring(3)) / 60);

                    // Knots to km/h; Convert.ToInt16 rounds to the nearest whole number.
                    frgps.SPEED = Convert.ToInt16(1.852 * float.Parse(comanda[7]));

                    frgps.DIR = Convert.ToInt16(double.Parse(comanda[8]));
                    frgps.DIR = frgps.DIR - 180;

                    
                }
                catch
                {
                    // A line whose fields fail to parse is dropped without any report.
                    continue;
                }

                
                que.Enqueue(frgps.E);
                que.Enqueue(frgps.N);
                if (que.Count > 31)
                {
                    TempGPS.E = que.Dequeue();
                    TempGPS.N = que.Dequeue();

                    // расчет направления по вектору между текущим и 15-м предыдущим пакетом
                    frgps.DIR = 90 - Convert.ToInt16(Math.Atan2(TempGPS.N - frgps.N, TempGPS.E - frgps.E) * 180 / Math.PI);
                                        
                }
             
                
                if (frgps.DIR < 0)
                    frgps.DIR = frgps.DIR + 360;
                if (frgps.DIR > 360)
                    frgps.DIR = frgps.DIR - 360;
         
                // округление скорости
                frgps.SPEED = 10 * ((frgps.SPEED + 5) / 10);
                if (frgps.SPEED < 10)
                    frgps.SPEED = 10;

                if (frgps.SPEED > 90)
                    frgps.SPEED = 90;

                
    
                // посылка данных в форм.

                dataReceived(frgps, comanda[2]);
            }
        }

       
        /// <summary>
        /// Генератор случайных данных для тестирования
        /// </summary>
        /// <returns></returns>
        private string randomString()
        {
            // Builds a $GPRMC line with status A, random minute digits, a speed of 0 to 49 knots
            // and a course of 0 to 359 degrees, parsed exactly like a device line.
            Random rr = new Random();
            string N = "" + ((int)((rr.NextDouble() * 10) - 1)) + ((int)((rr.NextDouble() * 10) - 1))
                                 + ((int)((rr.NextDouble() * 10) - 1)) + ((int)((rr.NextDouble() * 10) - 1));
            string E = "" + ((int)((rr.NextDouble() * 10) - 1)) + ((int)((rr.NextDouble() * 10) - 1))
                                 + ((int)((rr.NextDouble() * 10) - 1)) + ((int)((rr.NextDouble() * 10) - 1));

            string N1 = "" + ((int)((rr.NextDouble() * 1) - 1));
            string E1 = "" + ((int)((rr.NextDouble() * 1) - 1));

            string SPEED = "" + ((int)((rr.NextDouble() * 50)));
            string SPEED1 = "" + ((int)(rr.NextDouble() * 1));

            string DIR = "" + ((int)(rr.NextDouble() *360));
            string DIR1 = "" + ((int)(rr.NextDouble() * 1));

 

            return "$GPRMC,170111,A,545"+N1+ "." +N+ ",N,0560"+ E1 + "." +E +",W,"+SPEED+"."+SPEED1+","+DIR+"."+DIR1+",060199,017.5,W*73";

        }
    }

}
