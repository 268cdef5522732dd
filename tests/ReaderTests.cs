/*
 * Runs reader against a pseudo-terminal fed by a shell script and records every dataReceived call
 * as a string. Each entry is the status code, or for A the parsed position, speed and course.
 * Handlers run on the reader's thread, so got is locked on both sides. Dispose stops the reader
 * and kills the script.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using GpsTracer;
using Xunit;

/// <summary>
/// reader on the serial receiver's stand-in (stubs/gps-serial.sh; the run needs LD_PRELOAD=stubs/ptyfix.so).
/// </summary>
public class ReaderTests : IDisposable
{
    readonly List<string> got = new List<string>();
    reader r;
    Process receiver;

    reader Start(string port)
    {
        // Nulls reader's static fields, including its port and thread, left by an earlier test.
        foreach (FieldInfo f in typeof(reader).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            f.SetValue(null, null);
        r = new reader(port, "4800");
        return r;
    }

    void Until(Func<bool> done)
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!done() && DateTime.Now < end)
            Thread.Sleep(20);
        lock (got)
            Assert.True(done(), string.Join(" ", got));
    }

    public void Dispose()
    {
        if (r != null)
            r.stop();
        if (receiver != null)
            receiver.Kill();
        CultureInfo.DefaultThreadCurrentCulture = null;
    }

    [Theory]
    [InlineData("ru-RU")]
    [InlineData("en-US")]
    public void Receiver_sentences_give_O_then_the_parsed_fix(string culture)
    {
        // The default culture reaches threads started afterwards, so the reader's thread also
        // parses under ru-RU's comma separator.
        CultureInfo.DefaultThreadCurrentCulture = new CultureInfo(culture);
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        // The GGA line adds nothing to got: the first three entries come from opening the port and
        // the two RMC lines that follow it.
        File.WriteAllText(Path.Combine(dir, "nmea.txt"),
            "$GPGGA,120000,5457.12,N,05601.5,E,1,08,0.9,100.0,M,,,,*00\n" +
            "$GPRMC,120000\n" +
            "$GPRMC,120000,V,,,,,,,010126,,,N*00\n" +
            "$GPRMC,120000,A,5457.12,N,05601.5,E,20.0,90.0,010126,,,A*00\n");
        string script = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/gps-serial.sh"));
        receiver = Process.Start(new ProcessStartInfo("bash", script + " " + dir + "/gps " + dir + "/nmea.txt") { UseShellExecute = false });
        // The script creates the pty path, and the reader can only open it after it exists.
        Until(() => File.Exists(dir + "/gps"));

        Start(dir + "/gps").dataReceived += (sc, pr) =>
        {
            lock (got)
                got.Add(pr == "A" ? string.Format(CultureInfo.InvariantCulture, "A {0:0.000} {1:0.000} {2} {3}", sc.N, sc.E, sc.SPEED, sc.DIR) : pr);
        };
        r.start(false);
        // 5457.12 N is 54 + 57.12/60 = 54.952, and 05601.5 E is 56 + 1.5/60 = 56.025.
        Until(() => got.Contains("A 54.952 56.025 40 270"));

        // 20 knots = 37 km/h, rounded to tens; course 90 is kept 180 degrees off. The line cut
        // before its status passes on no status.
        Assert.Equal(new[] { "O", null, "V" }, got.GetRange(0, 3));
    }

    [Fact]
    public void A_port_that_cannot_be_opened_gives_P_and_the_subscriber_can_stop_the_reader()
    {
        // The device path does not exist, so opening fails and the reader reports P.
        Start("/nonexistent/gps").dataReceived += (sc, pr) =>
        {
            // Form1.parse stops the reader from the reader's own thread, then exits.
            r.stop();
            lock (got)
                got.Add(pr);
        };
        r.start(false);

        Until(() => got.Contains("P"));
    }
}
