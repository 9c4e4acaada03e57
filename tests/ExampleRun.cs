using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

// Runs the example (the start) as the README does: mono Example.exe DATA_DIR, a command script on stdin.
public static class ExampleRun
{
    static string Bin { get { return AppDomain.CurrentDomain.BaseDirectory; } }

    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Run(string script, string dataDir = null, string webBase = null, string extraArg = null)
    {
        var psi = new ProcessStartInfo("mono", "Example.exe \"" + (dataDir ?? NewDataDir()) + "\" " + (extraArg ?? ""))
        {
            WorkingDirectory = Bin,
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        psi.EnvironmentVariables["GAME_WEB_BASE"] = webBase ?? "http://127.0.0.1:9";
        using (var p = Process.Start(psi))
        {
            var err = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(script.Replace("\r", "") + "\nquit\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit(120000);
            return output + err.Result;
        }
    }

    // The screens that the `screen` commands printed, in order (the text after the last one comes last).
    public static string[] Screens(string output)
    {
        return output.Split(new[] { "-- screen end" }, StringSplitOptions.None);
    }

    // The game's server stand-in on a free loopback port; dispose to stop it.
    public sealed class Server : IDisposable
    {
        readonly Process process;
        public readonly string Base;

        public Server()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Base = "http://127.0.0.1:" + port;
            process = Process.Start(new ProcessStartInfo("mono", "GameServer.exe " + port)
            {
                WorkingDirectory = Bin,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            process.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
            process.Dispose();
        }
    }
}

// The example run in this process, in an application domain of its own (the game's statics stay apart from the
// other tests'), so that a test can look at where the script leaves the objects of the scene. A test's subclass adds
// the calls that it makes in that domain after the script.
public class ExampleInProcess : MarshalByRefObject
{
    public static ExampleInProcess Create()
    {
        return Create<ExampleInProcess>();
    }

    public static T Create<T>() where T : ExampleInProcess
    {
        var domain = AppDomain.CreateDomain("example", null, AppDomain.CurrentDomain.SetupInformation);
        return (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
    }

    // What the game has printed so far.
    protected readonly StringWriter output = new StringWriter();

    public string Run(string script, string extraArg = null)
    {
        Environment.SetEnvironmentVariable("GAME_WEB_BASE", "http://127.0.0.1:9");
        Console.SetIn(new StringReader(script + "\nquit\n"));
        Console.SetOut(output);
        Program.Main(extraArg == null ? new[] { ExampleRun.NewDataDir() } : new[] { ExampleRun.NewDataDir(), extraArg });
        return output.ToString();
    }

    public float[] Position(string path)
    {
        var p = UnityEngine.GameObject.Find(path).transform.position;
        return new[] { p.x, p.y, p.z };
    }
}
