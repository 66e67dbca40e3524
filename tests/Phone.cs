using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace android_activate.Tests
{
	/// <summary>
	/// A fresh service replacement on a free port of this machine, and the app run as a user runs
	/// it: under the host stand-in, its device storage in a home folder of its own.
	/// </summary>
	public sealed class Phone : IDisposable
	{
		public static readonly string Root = FindRoot();
		/// <summary>From front_screen to Activity1's login pages, as a user goes.</summary>
		public const string ToLoginPages = "tap btnactivate\ntap proceed\ntap proceed";
		public static readonly CultureInfo GB = new CultureInfo("en-GB");
		public readonly string Home = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "phones", Guid.NewGuid().ToString("N"));
		Process service;
		readonly StringBuilder serviceOut = new StringBuilder();
		readonly StringBuilder appOut = new StringBuilder();
		readonly string url;
		Process app;

		public Phone(string serviceArgs = "")
		{
			Directory.CreateDirectory(Home);
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			url = "http://127.0.0.1:" + port;
			StartService(serviceArgs);
		}

		void StartService(string serviceArgs)
		{
			service = Start("dotnet", $"\"{Root}/stubs/server/bin/Debug/net10.0/server.dll\" --urls {url} {serviceArgs}", serviceOut);
			Wait(serviceOut, "Now listening", "the service did not start");
		}

		/// <summary>Starts the app as a user does, at front_screen, and gives it the commands, one a line; returns what it printed.</summary>
		public string Run(string commands)
		{
			Open();
			Send(commands);
			return Close();
		}

		public void Open()
		{
			app = Start("mono", $"\"{Root}/src/bin/Debug/net48/android_activate.exe\" front_screen", appOut);
		}

		public void Send(string commands)
		{
			app.StandardInput.WriteLine(commands);
			app.StandardInput.Flush();
		}

		/// <summary>Waits until the app has printed the text, then stops the service, as if it went down, and starts it again with serviceArgs if they are given.</summary>
		public void StopServiceAfter(string text, string serviceArgs = null)
		{
			Wait(appOut, text, "the app never printed " + text);
			service.Kill();
			service.WaitForExit();
			if (serviceArgs == null) return;
			lock (serviceOut) serviceOut.Clear();
			StartService(serviceArgs);
		}

		/// <summary>The code that the service sent to the number or address, read off its output.</summary>
		public string Code(string to)
		{
			return Regex.Match(Wait(serviceOut, " to " + to + ": ", "no code was sent to " + to), " to " + Regex.Escape(to) + @": (\d+)").Groups[1].Value;
		}

		public string Close()
		{
			app.StandardInput.Close();
			if (!app.WaitForExit(60000)) app.Kill();
			app.WaitForExit();
			string output;
			lock (appOut)
			{
				output = appOut.ToString();
				appOut.Clear();
			}
			if (app.ExitCode != 0) throw new InvalidOperationException("the app stopped:\n" + output);
			return output;
		}

		/// <summary>The last screen printed, with what came after it.</summary>
		public static string Last(string output)
		{
			return output.Substring(output.LastIndexOf("screen: ", StringComparison.Ordinal));
		}

		/// <summary>A date as the app shows it in the delivery date lists, e.g. "Monday - 21 Dec 2026".</summary>
		public static string Item(int days)
		{
			DateTime d = DateTime.Today.AddDays(days);
			return d.DayOfWeek + " - " + d.ToString("dd MMM yyyy", GB);
		}

		Process Start(string file, string args, StringBuilder output)
		{
			var psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			psi.EnvironmentVariables["HOME"] = Home;
			psi.EnvironmentVariables["ACTIVATE_SERVICE_URL"] = url + "/androidActivate.asmx";
			var p = new Process { StartInfo = psi };
			p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
			p.ErrorDataReceived += (s, e) => { };
			p.Start();
			p.BeginOutputReadLine();
			p.BeginErrorReadLine();
			return p;
		}

		static string Wait(StringBuilder output, string text, string error)
		{
			for (int i = 0; i < 300; i++)
			{
				lock (output)
				{
					if (output.ToString().Contains(text)) return output.ToString();
				}
				Thread.Sleep(100);
			}
			throw new TimeoutException(error);
		}

		static string FindRoot()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "src", "android_activate.csproj"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			return dir;
		}

		public void Dispose()
		{
			if (app != null && !app.HasExited) app.Kill();
			if (!service.HasExited) service.Kill();
			service.WaitForExit();
			Directory.Delete(Home, true);
		}
	}
}
