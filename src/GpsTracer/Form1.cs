/*
 * Records points as speedcam entries (position, type, speed, direction, ID) at the current GPS
 * position and keeps them in a text file. A fix arrives either from the Gps API, whose events are
 * marshalled to UpdateData, or from a reader thread parsing serial NMEA lines, which calls parse;
 * both paths replace TempS and set dateok. A two-second timer watches portopen and dateok to drive
 * the satellite indicator and then shows the type panel. Picking a type calls WarnType_Click,
 * which freezes the latest fix into TSC through stgrabst and opens the detail, POI or
 * nearest-entries view. Saved entries live in SCMEM, which SaveToFile rewrites to MyOutFile, while
 * every add or delete is also appended to the change log.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.Reflection;

using Microsoft.WindowsMobile.Samples.Location;

namespace GpsTracer
{
    public partial class Form1 : Form
    {
     

        /// <summary>
        /// Created in StartPr for every port setting but started only when m_port is not "API"; it
        /// stays null when HD.cfg is missing, which is why the exit paths test it.
        /// </summary>
        private reader m_rTh;

        /// <summary>
        /// "API" selects the Gps API; any other value is handed to reader as a serial port name,
        /// and reader treats "Demo" as generated data.
        /// </summary>
        private String m_port = "API";
        /// <summary>
        /// reader parses this with Int32.Parse when it opens a serial port.
        /// </summary>
        private String m_baudRate = "9600";
        private Boolean m_isRunning = true;
        /// <summary>
        /// Set in StartPr from the output file path and passed to every reader.start call.
        /// </summary>
        private Boolean m_isDemoMode;

        public Boolean stoper = false;
        /// <summary>
        /// Set by the first valid fix from either source; from then on exit_Click returns to the
        /// main view instead of quitting.
        /// </summary>
        public Boolean dateok = false;
        /// <summary>
        /// Makes the timer blink the info icon while no fix has arrived yet.
        /// </summary>
        public Boolean portopen = false;
        public Boolean Partret = false;

       
        
        public int TY = 1;
        /// <summary>
        /// Every layout size and position is multiplied by this, e.g. the 240-pixel label becomes
        /// 480 pixels when it is 2.
        /// </summary>
        public Byte Res=1; // 2 - высокая 1 - низкий
        public Byte formatsc=0; // 0 - оригинальный 1 - декартов

        private speedcam BEGINS = new speedcam();
        /// <summary>
        /// Latest fix; replaced by parse on status "A" or by UpdateData on a fully valid API
        /// position.
        /// </summary>
        public speedcam TempS = new speedcam();
        /// <summary>
        /// Frozen copy of the fix taken by stgrabst; the detail and POI windows edit it and
        /// readspeedcam measures distances from it.
        /// </summary>
        public speedcam TSC = new speedcam();

        /// <summary>
        /// Once stgrabst sets it, UpdateData ignores API updates until Form1ReLoad clears it.
        /// </summary>
        public Boolean apistoper = false;


        /// <summary>
        /// All entries in memory, loaded from MyOutFile; SaveToFile writes the whole file again
        /// from this list.
        /// </summary>
        System.Collections.ArrayList SCMEM = new System.Collections.ArrayList();
        /// <summary>
        /// Keys are distances in metres; filled and emptied within one readspeedcam call.
        /// </summary>
        System.Collections.SortedList nearest = new System.Collections.SortedList();

        /// <summary>
        /// Holds longitude and latitude alternately, so two values per fix; used only by UpdateData
        /// to derive heading.
        /// </summary>
        Queue<double> aque = new Queue<double>();
        public Boolean conf = false;
        /// <summary>
        /// Directory of the running module; every data file path is built from it.
        /// </summary>
        static string mypath;

        /// <summary>
        /// Entries file; defaults to MSC.txt beside the program and is replaced by the second line
        /// of HD.cfg.
        /// </summary>
        private string MyOutFile;
        public string MyPoiFile;
        public string demofile;
        /// <summary>
        /// Append-only log in which each added entry is marked '+' and each deleted one '-'.
        /// </summary>
        private string MyRemoveFile;
        private string ConfFile;

        #region GPS.API
        /// <summary>
        /// Lets the GPS event handlers run UpdateData on the form's thread through Invoke.
        /// </summary>
        private EventHandler updateDataHandler;
        private Gps gps = new Gps();
        GpsDeviceState device;
        GpsPosition position;
#endregion



        /// <summary>
        /// Up to three controls for the nearest entries, stacked 80*Res pixels apart.
        /// </summary>
        private UserControl1[] spd = new UserControl1[3];

        private SelectWarnType WinType;
        private SelectDetal WinDetal;
        private SelectPOI WinPOI;
        private SelectZas WinZas;
        private config WinConfig;


        public Form1()
        {
            // A client height of 420 or more doubles every coordinate; Res must be set before
            // InitializeComponent, which multiplies all its sizes by it.
            if(this.ClientSize.Height>=420)
            {
                Res=2;
            }
            
            // Besides the buttons this also creates WinPOI and WinZas, which later handlers use
            // without null checks.
            InitializeComponent(Res);

            //переезд
            if (this.ClientSize.Width > this.ClientSize.Height)
            {

                picRG.Location = new Point(240 * Res, 0);
                this.exit.Location = new Point(240 * Res, 160 * Res);
                this.info.Location = new Point(248 * Res, 88 * Res);
            }
            else
            {
                picRG.Location = new Point(0, 240 * Res);
                this.exit.Location = new Point(160 * Res, 240 * Res);
                this.info.Location = new Point(88 * Res, 248 * Res);
            }
            this.label1.Size = new Size(240 * Res, 240 * Res);
            // WinType and WinDetal are built here because their sizes depend on Res.
            WinType = new SelectWarnType(240 * Res);
            WinDetal = new SelectDetal(TSC, 240 * Res);
            this.Controls.Add(this.WinType);
            this.Controls.Add(this.WinDetal);
            this.exit.Size = new Size(80 * Res, 80 * Res);
            picRG.Size = new Size(80 * Res, 80 * Res);
            this.info.Size = new Size(64 * Res, 64 * Res);

            picRG.Image=Resource1.RED;
            exit.Image=Resource1.exit;
            info.Image=Resource1.satoff;
        }


        /// <summary>
        /// Wires the GPS events, builds the file paths and reads HD.cfg; without that file only the
        /// config window is shown and neither the timer nor any data source is started.
        /// </summary>
        void Form1_Load(object sender, EventArgs e)
        {
            
            WinType.Visible = false;
            WinDetal.Visible = false;

            updateDataHandler = new EventHandler(UpdateData);

            gps.DeviceStateChanged += new DeviceStateChangedEventHandler(gps_DeviceStateChanged);
            gps.LocationChanged += new LocationChangedEventHandler(gps_LocationChanged);


            // First module of the executing assembly gives the program's own path.
            mypath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);

            //чтение конфига
            ConfFile = mypath + "\\HD.cfg";
            MyRemoveFile = mypath + "\\Change.txt";
            MyOutFile = mypath + "\\MSC.txt";
            MyPoiFile = mypath + "\\POI.wpt";
            demofile = mypath + "\\demo.txt";

            // config.Save is static, so this handler runs whichever config instance raises it.
            config.Save += new config.ClickSave(ConfSave);


            if (File.Exists(ConfFile))
            {

                // The timer exists only on this branch, so the status indicator is never polled
                // before a configuration is saved.
                timer1 = new System.Windows.Forms.Timer();
                timer1.Interval = 2000;
                timer1.Enabled = true;
                timer1.Tick += new EventHandler(TimerEventProcessor);

                StreamReader sr = new StreamReader(ConfFile, Encoding.Default);
                // The first line is "port:baud", for example "COM4:4800". "API" alone leaves
                // m_baudRate empty. Replace strips the literal text backslash-n, not a line break.
                m_port = sr.ReadLine().Replace("\\n", "");
                // Both lines must be present: ReadLine returns null at end of file and the Replace
                // call then throws.
                MyOutFile = sr.ReadLine().Replace("\\n", "");
                sr.Close();

                string[] str = m_port.Split(':');
                m_port = str[0];
                m_baudRate = "";
                if (str.GetLength(0) > 1)
                {
                    m_baudRate = str[1];
                }

                //тут комми потоки
                StartPr();
      
            }
            else
            {
                // The window gets the current settings and the config path; its Save leads to
                // ConfSave.
                WinConfig = new config(Res, m_port, m_baudRate, MyOutFile, ConfFile);
                this.Controls.Add(WinConfig);

                WinType.Visible = false;
                WinConfig.Visible = true;
     
            }
       }

        /// <summary>
        /// Stops both data sources, waits two seconds and exits, so new settings are read only by
        /// Form1_Load on the next launch.
        /// </summary>
        private void ConfSave()
        {
            this.Controls.Remove(WinConfig);

            if (m_rTh != null)
            {
                m_rTh.stop();
            }
            if (gps.Opened)
            {
                gps.Close();
            }
            System.Threading.Thread.Sleep(2000);
            Application.Exit();

        }

        
        /// <summary>
        /// Called once from Form1_Load; the panel events are static, so each further call would add
        /// another handler.
        /// </summary>
        private void StartPr()
        {
            //настройка событий элементов и визуалки

            UserControl1.MyRET += new UserControl1.MyClick(sp_Delete);

            SelectWarnType.MyClick += new SelectWarnType.ClickSelectType(WarnType_Click);
            SelectDetal.Save += new SelectDetal.ClickSave(Brecord_Click);
            SelectPOI.Save += new SelectPOI.ClickSave(POI_Save);

            SelectZas.MyClick += new SelectZas.ClickSelectType(WarnType_Click);

            // An output path starting with "C:" in any case turns on demo mode in the reader; a
            // path shorter than two characters makes Substring throw.
            if (String.Compare(MyOutFile.Substring(0, 2), "C:", true) == 0)
            {
                m_isDemoMode = true;
            }
        

            // The reader is created even for "API", though only started on the other branch below.
            m_rTh = new reader(m_port, m_baudRate);

            //Событие девайса
            m_rTh.dataReceived += new reader.DataReceivedEventHandler(parse);

            // SCMEM is loaded before any fix can open a panel that uses it.
            readspeedcamfromfile();


            if (m_isRunning)
            {//запуск
                if (m_port == "API")
                {
                    if (!gps.Opened)
                        gps.Open();
                }
                else
                {
                    m_rTh.start(m_isDemoMode);
                }
            }
        }

        /// <summary>
        /// Процедура перезагрузки интерфейса
        /// </summary>
        private void Form1ReLoad()
        {
            WinType.Visible = true;
            exit.Image = Resource1.exit;

            apistoper = false;
            TY=1;

            exit.Visible = true;
            for (int i = 0; i < 3; i++)
            {
                if (this.Controls.Contains(spd[i]))
                    this.Controls.Remove(spd[i]);
            }
            WinPOI.Visible = false;
            WinZas.Visible = false;
            WinDetal.Visible = false;

            if (this.Controls.Contains(WinConfig))
                this.Controls.Remove(WinConfig);
        }

        /// <summary>
        /// Событие девайса
        /// </summary>
        /// <param name="frgps"></param>
        /// <param name="ok"></param>
        public void parse(speedcam frgps, String ok)
        {
            stoper = !stoper;

            // "P" means the reader could not open the port: the message names port and rate, then
            // the reader is stopped and the application exits.
            if (ok == "P")
            {
                MessageBox.Show("Не могу открыть " + m_port + ":" + m_baudRate);
                if (m_rTh != null)
                {
                    m_rTh.stop();
                    Thread.Sleep(1000);

               
                }
                Application.Exit();
            }


            if (ok == "O")
            {
                portopen = true;
           
            }


            // The reader fills one speedcam object per thread run, so TempS keeps changing with
            // every packet until stgrabst stops that thread.
            if (ok == "A")
            {

                TempS = frgps;
                dateok = true;
    
            }

        }


        public void comOk()
        {
 
        }

        /// <summary>
        /// Останов потоков ввода и копирования координат
        /// </summary>
        public Boolean stgrabst()
        {
            // Stopping the reader first freezes the object TempS refers to; apistoper does the
            // same for the API path.
            if (m_port != "API")
            {
                m_rTh.stop();
            }
            apistoper = true;

            // Assignment shares the object, so the conversion below also changes TempS.
            TSC = TempS;
            // A latitude above 90 cannot be in degrees, so both values are taken as
            // degrees-and-minutes and converted.
            if (TSC.N > 90)
            {
                TSC.N = convertformat(TSC.N);
                TSC.E = convertformat(TSC.E);
            }

            // Twelve digits of UTC time; POI_Save uses its first eight as the waypoint name.
            TSC.ID = DateTime.UtcNow.ToString("yyMMddHHmmss");

            if (m_port != "API")
            {
                // start makes a new thread with a new speedcam object, so TSC's object is no
                // longer written to.
                m_rTh.start(m_isDemoMode);
            }
            return true;
        }

        #region собятия интерфейса

        /// <summary>
        /// Конфиг
        /// </summary>
        private void config_b(object sender, EventArgs e)
        {
            // A fresh config control is added on each click; Form1ReLoad and exit_Click remove it.
            WinConfig = new config(Res, m_port, m_baudRate, MyOutFile, ConfFile);
            this.Controls.Add(WinConfig);

            WinType.Visible = false;
            WinPOI.Visible = false;
            WinDetal.Visible = false;
            WinZas.Visible = false;
            WinConfig.Visible = true;
        }


        /// <summary>
        /// Выход и скрытие панелей
        /// </summary>
        private void exit_Click(object sender, EventArgs e)
        {
            WinPOI.Visible = false;
            // The visible type panel means the main view is showing, so exit quits; in any other
            // view it returns to the main view if a fix exists, otherwise it quits as well.
            if (WinType.Visible)
            {
                if (m_rTh != null)
                {
                    m_rTh.stop();
                }
                if (gps.Opened)
                {
                    gps.Close();
                }
                System.Threading.Thread.Sleep(2000);
                Application.Exit();
            }
            else
            if (dateok)
            {
                WinPOI.Visible = false;
                if (this.Controls.Contains(WinConfig))
                    this.Controls.Remove(WinConfig);
                Form1ReLoad();
            }
            else
            {

                if (m_rTh != null)
                {
                    m_rTh.stop();
                }
                if (gps.Opened)
                {
                    gps.Close();
                }
                System.Threading.Thread.Sleep(2000);
                Application.Exit();

            }
        }


        private void button8_Click(object sender, EventArgs e)
        {
            Form1ReLoad();
        }


        /// <summary>
        /// Вызывается после ENTER в окне детализации
        /// </summary>
        /// <param name="TSC"></param>
        private void Brecord_Click(speedcam TSC)
        {
            //добавнеие в буфер
            SCMEM.Add(TSC);
            //запись в файл

            SaveToRemoveFile(TSC, '+');

            // The whole file is rewritten after the log line, so both reflect the new entry.
            SaveToFile();


            Form1ReLoad();
        }



        /// <summary>
        /// Runs every two seconds: while the port is open but no fix has come, the info icon
        /// blinks; the first fix switches to the ready icon, shows WinType and turns the timer off
        /// for good.
        /// </summary>
        private void TimerEventProcessor(Object myObject, EventArgs myEventArgs)
        {
            //Индикатор сата
            if (portopen)
            {
                info.Visible = !info.Visible;
                label1.Visible = false;
            }


            if (dateok)
            {
                //индикатор готовности
                info.Visible = true;
                this.info.Image = Resource1.saton;
                label1.Visible = false;
                WinType.Visible = true;
                timer1.Enabled = false;
          
            }
             



        }


        /// <summary>
        /// Чтение данных камер из файла 
        /// </summary>
        public void readspeedcamfromfile()
        {
            string line;

            // Starts from an empty list, so a missing file leaves no entries.
            SCMEM.Clear();
            if (File.Exists(MyOutFile))
            {
                using (StreamReader sr = new StreamReader(MyOutFile))
                {
                    //Header
                    line = sr.ReadLine();
                    while (sr.Peek() >= 0)
                    {
                        line = sr.ReadLine();
                        // A malformed line throws out of ParseSpeedCam and ends loading.
                        SCMEM.Add(ParseSpeedCam(line));
                    }
                    sr.Close();
                }
            }
        }

        /// <summary>
        /// поиск ближайших камер по расстоянию и занесение их в SortedList
        /// </summary>
        private void readspeedcam()
        {

            int Distantion, ii;
            nearest.Clear();

            speedcam SCMM = new speedcam();


            for (int i = 0; i < SCMEM.Count; i++)
            {

                SCMM = (speedcam)SCMEM[i];
                Distantion = Difm(SCMM.E, SCMM.N, TSC.E, TSC.N);
                // Difm returns 10000 for far points, so only entries within 1000 m are kept.
                if (Distantion < 1000)
                {

                    // SortedList keeps keys ascending, so this drops the farthest entry; once more
                    // than ten are held, one is dropped before each add and the count stays at
                    // eleven.
                    if (nearest.Count > 10)
                        nearest.RemoveAt(nearest.Count - 1);
  
                    
                    // Keys must be unique, so equal distances are spread out: two entries at 250 m
                    // get keys 250 and 251.
                    while (nearest.ContainsKey(Distantion))
                    {
                        Distantion++;
                    }                  
                    nearest.Add(Distantion, SCMM);
                }
            }

            ii = nearest.Count;
            if (ii > 3)
                ii = 3;

            //рисует только первые три камеры
            for (int i = 0; i < ii; i++)
            {
                if (this.Controls.Contains(spd[i]))
                    this.Controls.Remove(spd[i]);

                SCMM = (speedcam)nearest.GetByIndex(i);
                // Each control gets the distance, the entry, the current heading and the scale.
                spd[i] = new UserControl1(Convert.ToInt32(nearest.GetKey(i)), SCMM, TSC.DIR, Res);
                // Rows sit at y = 0, 80*Res and 160*Res.
                spd[i].Location = new Point(0, i * 80 * Res);
                this.Controls.Add(spd[i]);
  

            }
            nearest.Clear();
        }


        /// <summary>
        /// Рассчет дистанции между двумя точками
        /// </summary>
        /// <param name="E1"></param>
        /// <param name="N1"></param>
        /// <param name="E2"></param>
        /// <param name="N2"></param>
        /// <returns></returns>
        public int Difm(double E1, double N1, double E2, double N2)
        {
            // Points more than 0.1 degree apart on either axis get 10000, above readspeedcam's
            // 1000 m limit, without the square root.
            if (Math.Abs(N1 - N2) > 0.1)
                return 10000;

            if (Math.Abs(E1 - E2) > 0.1)
                return 10000;

            // Flat-earth distance with 111300 m per degree and the longitude difference scaled by
            // the cosine of the mean latitude, (N1+N2)/2 in radians; e.g. equal latitudes of 55
            // and a longitude gap of 0.01 give 111300 * 0.01 * 0.5736 = 638 m.
            return Convert.ToInt32(111300 * Math.Sqrt(Math.Pow((N2 - N1), 2) + Math.Pow(((E2 - E1) * Math.Cos(((N2 + N1)) * Math.PI / 360)), 2)));
        }

        /// <summary>
        /// Разбирает строку MSC в структуру MSCAMS
        /// </summary>
        /// <param name="sp">строка</param>
        /// <returns></returns>
        public speedcam ParseSpeedCam(String sp)
        {
            speedcam MSC = new speedcam();
            // Anything after the first '/' is ignored.
            string[] str = sp.Split('/');
            // Fields are ID, E, N, TYPE, SPEED, TYDIR, DIR in the order SaveToFile writes them;
            // fewer than seven throw IndexOutOfRangeException.
            string[] str0 = str[0].Split(',');

            MSC.ID = str0[0];
            // The files always use a dot, so it is swapped for the current culture's separator
            // before parsing.
            MSC.E = double.Parse(str0[1].Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));
            MSC.N = double.Parse(str0[2].Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));
            MSC.TYPE = int.Parse(str0[3]);
            MSC.SPEED = int.Parse(str0[4]);
            MSC.TYDIR = int.Parse(str0[5]);
            MSC.DIR = int.Parse(str0[6]);

            return MSC;
        }

        public void sp_Click(object sender, EventArgs e)
        {
 
        }


        /// <summary>
        /// Raised through the static UserControl1.MyRET event; ArrayList.Remove compares with
        /// Equals, which speedcam does not override, so only the same instance that sits in SCMEM
        /// is removed.
        /// </summary>
        public void sp_Delete(speedcam ss)
        {
            
            
           //удаление из буфера
            SCMEM.Remove(ss);

            //сохранение на диск
            SaveToRemoveFile(ss , '-');

            Form1ReLoad();
            SaveToFile();
   
        }

        /// <summary>
        /// При нажатии на кнопки выбора типа симхвола на предупрежденге
        /// </summary>
        /// <param name="i"></param>
        public void WarnType_Click(Byte i)
        {
            // Codes 1, 2, 4, 5 and 101 to 106 open the detail window, 255 shows the nearest
            // entries, 0 opens the POI window and 3 opens WinZas; any other code does nothing.
            switch (i)
            {
                case 1:
                case 2:
                case 4:
                case 5:
                case 101:
                case 102:
                case 103:
                case 104:
                case 105:
                case 106:
                    {
                        //переход в режим детализации
                        WinType.Visible = false;
                        WinPOI.Visible = false;
                        // stgrabst replaces TSC, so the type must be set after it and the detail
                        // window rebuilt to hold the new object.
                        stgrabst();
                        TSC.TYPE = i;
                        this.Controls.Remove(WinDetal);
                        WinDetal = new SelectDetal(TSC, Res);
                        this.Controls.Add(WinDetal);

                        WinDetal.Visible = true;


                        break;
                    }

                case 255:
                    {
                        stgrabst();
                        // The nearest entries are measured from the fix just frozen by stgrabst.
                        readspeedcam();

                        WinType.Visible = false;
                      
                        WinDetal.Visible = false;
                        WinPOI.Visible = false;
                       

                        break;
                    }
                case 0:
                    {
                        WinType.Visible = false;
                        WinPOI.Visible = false;
                        stgrabst();
                        TSC.TYPE = i;
                        if (this.Controls.Contains(WinPOI))
                            this.Controls.Remove(WinPOI);

                        // Rebuilt for the same reason as WinDetal: it holds the TSC snapshot.
                        WinPOI = new SelectPOI(TSC, Res);
                        this.Controls.Add(WinPOI);
                        WinPOI.Visible = true;
                        break;
                    }

                case 3:
                    {
                        WinType.Visible = false;
                        // WinZas raises the same static event, so its choice comes back into this
                        // method.
                        WinZas.Visible = true;
                        break;
                    }

            }
        }
        #endregion





        /// <summary>
        /// Сохранение в основной файл камер
        /// </summary>
        private void SaveToFile()
        {
            speedcam SCM = new speedcam();

            // CreateText truncates the file, so SCMEM must hold every entry at this point.
            using (StreamWriter sw = File.CreateText(MyOutFile))
            {

                sw.WriteLine("IDX,X,Y,TYPE,SPEED,DirType,Direction");
                for (int i = 0; i < SCMEM.Count; i++)
                {
                    SCM = (speedcam)SCMEM[i];
                    // The format gives seven decimal places, e.g. 37.6173 becomes "37.6173000",
                    // and the comma is replaced so cultures with a decimal comma still write a
                    // dot.
                    string SCE = String.Format("{0:###.#000000}", SCM.E).Replace(",", ".");
                    string SCN = String.Format("{0:###.#000000}", SCM.N).Replace(",", ".");

                    sw.WriteLine("{0},{1},{2},{3},{4},{5},{6}", SCM.ID,
                                                                           SCE,
                                                                           SCN,
                                                                           SCM.TYPE,
                                                                           SCM.SPEED,
                                                                           SCM.TYDIR,
                                                                           SCM.DIR);
 
                }
                sw.Close();
            }
        }




        /// <summary>
        /// Сохранение данных какие удаленные
        /// </summary>
        /// <param name="sss"></param>
        /// <param name="c"></param>
        private void SaveToRemoveFile(speedcam sss, char c)
        {
            // The header is written only when the file is created; later calls append.
            if (!File.Exists(MyRemoveFile))
            {//создание файла если не существует
                using (StreamWriter sw = File.CreateText(MyRemoveFile))
                {
                    sw.WriteLine("IDX,X,Y,TYPE,SPEED,DirType,Direction");
                    sw.Close();
                }
            }

            using (StreamWriter sw1 = File.AppendText(MyRemoveFile))
            {
                string SCE = String.Format("{0:###.#000000}", sss.E).Replace(",", ".");
                string SCN = String.Format("{0:###.#000000}", sss.N).Replace(",", ".");

                // The first column holds '+' or '-' in place of the ID.
                sw1.WriteLine("{0},{1},{2},{3},{4},{5},{6}", c,
                                                                       SCE,
                                                                       SCN,
                                                                       sss.TYPE,
                                                                       sss.SPEED,
                                                                       sss.TYDIR,
                                                                       sss.DIR);
                sw1.Close();
            }
        }

        /// <summary>
        /// Сохранения в файл POI
        /// </summary>
        /// <param name="sss"></param>
        /// <param name="str"></param>
        private void POI_Save(speedcam sss, String str)
        {
           

            // The view is reset before writing, so it is hidden even if writing fails.
            WinPOI.Visible = false;
           Form1ReLoad();

           // These header lines are written only when the file is created.
           if (!File.Exists(MyPoiFile))
           {//создание файла если не существует
               using (StreamWriter sw = File.CreateText(MyPoiFile))
               {
                   sw.WriteLine("OziExplorer Waypoint File Version 1.0");
                   sw.WriteLine("WGS 84");
                   sw.WriteLine("Reserved 2");
                   sw.WriteLine("Reserved 3");
                  
                   sw.Close();
               }
           }

           // Appends in the system code page, so the text in str is stored in that encoding.
           using (StreamWriter sw1 = new StreamWriter(MyPoiFile, true, Encoding.Default))
           {
               string SCE = String.Format("{0:###.#0000}", sss.E).Replace(",", ".");
               string SCN = String.Format("{0:###.#0000}", sss.N).Replace(",", ".");

               // Columns are the ID, its first eight characters as the name, latitude before
               // longitude (the reverse of the MSC file) at four decimals, then str; the other
               // values are fixed, and the ID must have at least eight characters.
               sw1.WriteLine("{0},{1},{2},{3},,0,1,3,0,65535,{4},0,0,0.000000,-777", 
                   sss.ID, sss.ID.Substring(0,8), 
                   SCN,
                   SCE,
                   str);
               sw1.Close();
               WinPOI.Visible = false;
           }

           
        }

        private void close1screen()
        {
        }

        #region GPS.API

        /// <summary>
        /// Всё только из API
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void UpdateData(object sender, EventArgs args)
        {
            // Nothing is updated after stgrabst has frozen the fix or while the device is closed.
            if (!apistoper && gps.Opened)
            {

                if (device != null)
                {
                    portopen = true;
                }

                // Only a position with valid latitude, longitude, speed, heading and time counts
                // as a fix.
                if (position != null &&
                    position.LatitudeValid &&
                    position.LongitudeValid &&
                    position.SpeedValid &&
                    position.HeadingValid &&
                    position.TimeValid)
                {
                    speedcam frgps = new speedcam();
                    speedcam TempGPS = new speedcam();


                    frgps.E = position.Longitude;

                    frgps.N = position.Latitude;


                    // Knots to km/h, rounded to tens by adding 8 and truncating: 20 knots gives
                    // 37.04 + 8 = 45.04, then 4, then 40.
                    frgps.SPEED = 10 * (int)(((position.Speed * 1.852) + 8) / 10);
                    frgps.DIR = (int)position.Heading - 180; //Направление


                    // The ID is the culture's time string with dots, colons and spaces removed.
                    frgps.ID = position.Time.ToString();
                    frgps.ID = frgps.ID.Replace(".", "");
                    frgps.ID = frgps.ID.Replace(":", "");
                    frgps.ID = frgps.ID.Replace(" ", "");

                    aque.Enqueue(frgps.E);
                    aque.Enqueue(frgps.N);
                    // From the sixteenth fix on, 32 values are queued and the pair dequeued is the
                    // fix 15 positions earlier.
                    if (aque.Count > 31)
                    {
                        TempGPS.E = aque.Dequeue();
                        TempGPS.N = aque.Dequeue();

                        // расчет направления по вектору между текущим и 15-м предыдущим пакетом
                        frgps.DIR = 90 - Convert.ToInt16(Math.Atan2(TempGPS.N - frgps.N, TempGPS.E - frgps.E) * 180 / Math.PI);
                    }


                    // The raw heading minus 180 and the 90 minus Atan2 result both leave a range
                    // where one adjustment of 360 is enough.
                    if (frgps.DIR < 0)
                        frgps.DIR += 360;
                    if (frgps.DIR > 360)
                        frgps.DIR -= 360;



                    // Speed is clamped to 10..90.
                    if (frgps.SPEED < 10)
                        frgps.SPEED = 10;
                    if (frgps.SPEED > 90)
                        frgps.SPEED = 90;

                    dateok = true;
                    TempS = frgps;
                }
            }
        }

        /// <summary>
        /// Invoke runs UpdateData on the form's thread and waits for it to finish.
        /// </summary>
        protected void gps_LocationChanged(object sender, LocationChangedEventArgs args)
        {
            position = args.Position;
            this.Invoke(updateDataHandler);
        }

        void gps_DeviceStateChanged(object sender, DeviceStateChangedEventArgs args)
        {
            device = args.DeviceState;
            this.Invoke(updateDataHandler);
        }


        #endregion

        /// <summary>
        /// Конвертор формата
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public double convertformat(Double i)
        {
            // Used only by stgrabst for degrees-and-minutes values: all integer digits but the
            // last two are degrees, the rest is minutes divided by 60.
            string QQ = Convert.ToString(i);
            double Z;
            // Convert.ToString writes the culture's decimal separator. Without one (a whole
            // number), k is -1 and Substring throws. "5457,12": k=4, 54 + 57.12/60.
            int k = QQ.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);

            Z = double.Parse(QQ.Substring(0,k - 2));
            Z = Z + (double.Parse(QQ.Substring(k-2)) / 60);

            return Z;
        }
    }
}
