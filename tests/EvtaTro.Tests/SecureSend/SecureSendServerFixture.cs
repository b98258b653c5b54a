using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace EvtaTro.Tests.SecureSend
{
	/// <summary>
	/// Starts the SecureSend stand-in (stubs/SecureSendServer, copied beside the tests by its
	/// ProjectReference) on a free loopback port with a fresh storage folder, and stops it.
	/// Use it as an xunit class fixture: <c>IClassFixture&lt;SecureSendServerFixture&gt;</c>.
	/// </summary>
	public class SecureSendServerFixture : IDisposable
	{
		private readonly Process _process;

		public int Port { get; }
		/// <summary>The URL the SecureSend client takes as webApiBaseUrl, e.g. http://127.0.0.1:40123/.</summary>
		public string BaseUrl { get; }
		public string StorageFolder { get; }

		public SecureSendServerFixture()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			BaseUrl = "http://127.0.0.1:" + Port + "/";
			StorageFolder = Path.Combine(Path.GetTempPath(), "SecureSendServerTests-" + Guid.NewGuid().ToString("N"));
			var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SecureSendServer.exe");
			var arguments = Port + " \"" + StorageFolder + "\"";
			var onMono = Type.GetType("Mono.Runtime") != null;
			_process = Process.Start(new ProcessStartInfo(onMono ? "mono" : exe, onMono ? "\"" + exe + "\" " + arguments : arguments)
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				CreateNoWindow = true
			});
			// The stand-in writes one line once it listens.
			if (_process.StandardOutput.ReadLine() == null)
				throw new InvalidOperationException("The SecureSend stand-in did not start: " + exe);
		}

		public void Dispose()
		{
			if (!_process.HasExited)
				_process.Kill();
			_process.WaitForExit(5000);
			_process.Dispose();
			if (Directory.Exists(StorageFolder))
				Directory.Delete(StorageFolder, true);
		}
	}
}
