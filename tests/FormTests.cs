/*
 * Runs Form1 end to end on the GPS stub. Each test writes HD.cfg and the camera file beside the
 * exe, then builds and shows a fresh form. It waits, pumping messages, until a fix shows the main
 * panel, then clicks buttons and checks the form's fields and the files it writes. Dispose stops
 * the reader and the GPS so no background thread outlives the test. Tests run one at a time
 * because they share files, statics, an environment variable and the thread culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GpsTracer;
using Microsoft.WindowsMobile.Samples.Location;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Form1 as Program starts it, with its data files beside GpsTracer.exe.
/// </summary>
public class FormTests : IDisposable
{
    /// <summary>
    /// Directory of GpsTracer.exe, where the tests put and read the data files.
    /// </summary>
    static readonly string Dir = Path.GetDirectoryName(typeof(Form1).Assembly.Location);
    Form1 form;
    readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;

    static string FilePath(string name)
    {
        return Path.Combine(Dir, name);
    }

    /// <summary>
    /// port: HD.cfg's first line, null for a first start; cameras: the camera file's rows.
    /// </summary>
    Form1 Start(string port, params string[] cameras)
    {
        // Every data file is removed first, so a file left by an earlier test never leaks into
        // this one.
        foreach (string f in new[] { "HD.cfg", "MSC.txt", "Change.txt", "POI.wpt" })
            File.Delete(FilePath(f));
        // The file has two lines, port:rate and the camera file, the same layout config writes.
        if (port != null)
            File.WriteAllText(FilePath("HD.cfg"), port + "\n" + Dir + "\\MSC.txt\n");
        if (cameras.Length > 0)
            File.WriteAllLines(FilePath("MSC.txt"), new[] { "IDX,X,Y,TYPE,SPEED,DirType,Direction" }.Concat(cameras));
        // The panels' events and the reader's port are static: a form of an earlier test keeps them.
        foreach (Type t in new[] { typeof(config), typeof(SelectWarnType), typeof(SelectZas), typeof(SelectDetal), typeof(SelectPOI), typeof(UserControl1), typeof(reader) })
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                f.SetValue(null, null);
        form = new Form1();
        // Show raises Load, so the form's start-up runs here, not in the constructor.
        form.Show();
        return form;
    }

    Form1 StartWithFix(string port, params string[] cameras)
    {
        Start(port, cameras);
        // The main panel becoming visible is taken as the sign that a fix has arrived.
        Until(() => Panel<SelectWarnType>().Visible);
        return form;
    }

    static void Until(Func<bool> done)
    {
        DateTime end = DateTime.Now.AddSeconds(15);
        // DoEvents lets the form handle its queued events on this thread. After 15 seconds the
        // check is asserted once more, so a timeout fails the test.
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        Assert.True(done());
    }

    T Panel<T>() where T : Control
    {
        return form.Controls.OfType<T>().Single();
    }

    static void Click(Control panel, string text)
    {
        panel.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();
    }

    void ClickPicture(string name)
    {
        // OnClick is protected and a PictureBox has no PerformClick, so it is called by
        // reflection; Controls[name] finds the control by its Name.
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(form.Controls[name], new object[] { EventArgs.Empty });
    }

    object Field(string name)
    {
        return typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GPS_POSITIONS", null);
        Thread.CurrentThread.CurrentCulture = culture;
        // After the exit test the form is already disposed, so there is nothing left to stop.
        if (form == null || form.IsDisposed)
            return;
        reader r = (reader)Field("m_rTh");
        if (r != null)
            r.stop();
        ((Gps)Field("gps")).Close();
        form.Dispose();
    }

    [Fact]
    public void Demo_gets_a_fix_and_shows_the_warning_type_panel()
    {
        StartWithFix("Demo:4800");

        Assert.True(form.dateok);
        Assert.InRange(form.TempS.N, 54.83, 54.85);
        Assert.Equal(3, form.Controls.OfType<PictureBox>().Count(p => p.Image != null));
    }

    [Fact]
    public void Api_fix_carries_position_speed_and_direction_as_UpdateData_makes_them()
    {
        string positions = Path.GetTempFileName();
        File.WriteAllText(positions, "55.75 37.61 30 45\n");
        Environment.SetEnvironmentVariable("GPS_POSITIONS", positions);

        StartWithFix("API");

        Assert.Equal(55.75, form.TempS.N);
        Assert.Equal(37.61, form.TempS.E);
        Assert.Equal(60, form.TempS.SPEED); // 30 knots = 55.6 km/h, +8 and cut to tens
        Assert.Equal(225, form.TempS.DIR); // heading 45 - 180, wrapped
    }

    [Theory]
    [InlineData("Demo:4800", "ru-RU")]
    [InlineData("API", "en-US")]
    public void Camera_mark_is_written_to_the_camera_file_and_to_Change_txt(string port, string culture)
    {
        // The API plays a fix in ddmm.mmmm form, which the mark turns into degrees.
        string positions = Path.GetTempFileName();
        // 5457.12 is 54 degrees 57.12 minutes, 54 + 57.12/60 = 54.952, inside the 54.8 to 55 range
        // checked below; 05601.5 gives 56.025.
        File.WriteAllText(positions, "5457.12 05601.5 20 90\n");
        Environment.SetEnvironmentVariable("GPS_POSITIONS", positions);
        // Under ru-RU the decimal separator is a comma, so the written row is checked with a comma
        // as well as with a dot.
        Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
        StartWithFix(port);

        Click(Panel<SelectWarnType>(), "1");
        int speed = form.TSC.SPEED;
        Click(Panel<SelectDetal>(), "+10");
        Click(Panel<SelectDetal>(), "ENTER");

        Assert.InRange(form.TSC.N, 54.8, 55);
        string[] cams = File.ReadAllLines(FilePath("MSC.txt"));
        Assert.Equal("IDX,X,Y,TYPE,SPEED,DirType,Direction", cams[0]);
        speedcam row = form.ParseSpeedCam(cams[1]);
        Assert.Equal(form.TSC.ID, row.ID);
        Assert.Equal(form.TSC.N, row.N, 6);
        Assert.Equal(form.TSC.E, row.E, 6);
        // The expected values are type 1 from the pressed button, speed raised by 10, direction
        // type 0 left unchanged in the combo, and the course unchanged.
        Assert.Equal(new[] { 1, speed + 10, 0, form.TSC.DIR }, new[] { row.TYPE, row.SPEED, row.TYDIR, row.DIR });
        // Change.txt's second line is + followed by the camera row without its first 12
        // characters.
        Assert.Equal("+" + cams[1].Substring(12), File.ReadAllLines(FilePath("Change.txt"))[1]);
        Assert.True(Panel<SelectWarnType>().Visible);
    }

    [Fact]
    public void Ambush_101_leads_to_the_detail_panel_and_hides_the_ambush_panel()
    {
        StartWithFix("Demo:4800");

        Click(Panel<SelectWarnType>(), "Засада");
        Click(Panel<SelectZas>(), "101");

        Assert.False(Panel<SelectZas>().Visible);
        Assert.True(Panel<SelectDetal>().Visible);
        Assert.Equal(101, form.TSC.TYPE);
    }

    [Fact]
    public void Points_are_saved_to_POI_wpt_under_one_header()
    {
        StartWithFix("Demo:4800");

        foreach (string name in new[] { "Заправка", "" })
        {
            Click(Panel<SelectWarnType>(), "POI");
            Panel<SelectPOI>().Controls.OfType<TextBox>().Single().Text = name;
            Click(Panel<SelectPOI>(), "Сохранить");
            Assert.True(Panel<SelectWarnType>().Visible);
        }

        string[] poi = File.ReadAllLines(FilePath("POI.wpt"));
        // The file has four header lines, then one row per point, so the header is written once
        // and not on every save.
        Assert.Equal(6, poi.Length);
        Assert.Equal("OziExplorer Waypoint File Version 1.0", poi[0]);
        // A row starts with the point's ID, then the ID's first 8 characters.
        Assert.StartsWith(form.TSC.ID + "," + form.TSC.ID.Substring(0, 8) + ",", poi[5]);
        Assert.Contains(",65535,Заправка,", poi[4]);
        Assert.Contains(",65535,,", poi[5]);
    }

    [Theory]
    [InlineData("ru-RU")]
    [InlineData("en-US")]
    public void Nearby_lists_three_cameras_nearest_first_and_delete_removes_one(string culture)
    {
        Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
        string positions = Path.GetTempFileName();
        File.WriteAllText(positions, "55.75 37.61 30 45\n");
        Environment.SetEnvironmentVariable("GPS_POSITIONS", positions);
        // The fix is at latitude 55.75. Cameras 2, 1 and 4 lie 0.001, 0.002 and 0.0045 degrees
        // north, about 111, 223 and 501 m, while 3 and 5 are kilometres away and are not listed.
        StartWithFix("API",
            "1,37.6100000,55.7520000,1,60,0,0",
            "2,37.6100000,55.7510000,2,40,0,0",
            "3,37.6100000,55.8000000,1,60,0,0",
            "4,37.6100000,55.7545000,1,60,0,0",
            "5,37.6100000,56.7500000,1,60,0,0");

        Click(Panel<SelectWarnType>(), "Камеры рядом");

        UserControl1[] rows = form.Controls.OfType<UserControl1>().OrderBy(c => c.Top).ToArray();
        Assert.Equal(new[] { "111 м", "223 м", "501 м" },
            rows.Select(c => c.Controls.OfType<Label>().Single().Text.Split('\n')[0]));

        // The top row is camera 2. Removing it leaves the header and four rows in MSC.txt and logs
        // the row in Change.txt with - in place of its ID.
        Click(rows[0], "Удалить");

        string[] cams = File.ReadAllLines(FilePath("MSC.txt"));
        Assert.Equal(5, cams.Length);
        Assert.DoesNotContain(cams, l => l.StartsWith("2,"));
        Assert.Equal("-,37.6100000,55.7510000,2,40,0,0", File.ReadAllLines(FilePath("Change.txt"))[1]);
        Assert.True(Panel<SelectWarnType>().Visible);
        Assert.Empty(form.Controls.OfType<UserControl1>());
    }

    [Fact]
    public void First_start_shows_only_the_settings_and_Save_writes_HD_cfg()
    {
        Start(null);
        Application.DoEvents();

        Assert.True(Panel<config>().Visible);
        Assert.False(Panel<SelectWarnType>().Visible);
        Click(Panel<config>(), "Сохранить");

        // With no HD.cfg the panel's defaults are API, 9600 and MSC.txt beside the exe.
        Assert.Equal(new[] { "API:9600", Dir + "\\MSC.txt" }, File.ReadAllLines(FilePath("HD.cfg")));
    }

    [Fact]
    public void Red_button_shows_the_current_settings_and_Save_rewrites_them()
    {
        StartWithFix("Demo:4800");

        // pic9 opens the settings, filled with the values the form started with.
        ClickPicture("pic9");
        config panel = Panel<config>();
        Assert.Equal("Demo", panel.Controls.OfType<ComboBox>().Single().Text);
        panel.Controls.OfType<ComboBox>().Single().Text = "API";
        Click(panel, "Сохранить");

        Assert.Equal(new[] { "API:4800", Dir + "\\MSC.txt" }, File.ReadAllLines(FilePath("HD.cfg")));
    }

    [Fact]
    public void Exit_returns_from_a_panel_with_a_fix_and_quits_from_the_main_panel()
    {
        StartWithFix("Demo:4800");

        Click(Panel<SelectWarnType>(), "Засада");
        ClickPicture("exit");
        Assert.True(Panel<SelectWarnType>().Visible);
        Assert.False(Panel<SelectZas>().Visible);

        ClickPicture("exit");
        // The second exit, on the main panel, stops the reader, which clears its static thread
        // field, then closes the form.
        Assert.Null(typeof(reader).GetField("m_th", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
        Until(() => form.IsDisposed || !form.Visible);
    }
}
