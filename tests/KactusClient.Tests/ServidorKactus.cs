using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace KactusClient.Tests {
    /// <summary>
    /// Levanta con mono el stand-in stubs/KactusAppServer en un puerto libre.
    /// </summary>
    public sealed class ServidorKactus : IDisposable {
        private Process proceso;
        public int Puerto { get; private set; }

        public ServidorKactus() {
            // Port 0 makes the system choose a free port; the listener is stopped at once so the
            // child process can bind it.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            Puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            Iniciar();
        }

        public AppServerProxy Conectar() {
            AppServerProxy proxy = new AppServerProxy();
            proxy.Set_Appserver("NET.TCP", "localhost:" + Puerto + "/KNmAdpccWCF");
            return proxy;
        }

        private void Iniciar() {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KactusAppServer.exe");
            proceso = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + Puerto) {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            // Blocks until the server prints its listening line, which it writes only after
            // host.Open, so no test connects too early.
            string linea = proceso.StandardOutput.ReadLine();
            if (linea == null || !linea.StartsWith("Escuchando")) throw new InvalidOperationException("El servidor no levantó: " + linea);
            // The server prints a line for each call; draining its output keeps it from blocking
            // once the pipe fills.
            proceso.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
        }

        public void Reiniciar() {
            Dispose();
            Iniciar();
        }

        public void Dispose() {
            // Closing standard input ends the server's ReadToEnd, so it closes its host and exits;
            // it is killed if that takes more than ten seconds.
            proceso.StandardInput.Close();
            if (!proceso.WaitForExit(10000)) proceso.Kill();
        }
    }
}
