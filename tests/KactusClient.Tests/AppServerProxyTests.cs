using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KactusClient.Tests {
    public class AppServerProxyTests : IClassFixture<ServidorKactus> {
        private readonly ServidorKactus servidor;

        public AppServerProxyTests(ServidorKactus servidor) {
            this.servidor = servidor;
        }

        private AppServerProxy Conectado() {
            AppServerProxy proxy = servidor.Conectar();
            object dataOut;
            string error;
            Assert.Equal(0, proxy.ProgramLogin(new object[] { "usuario", "clave" }, out dataOut, out error));
            return proxy;
        }

        [Fact]
        public void SetAppserverRechazaUnBindingDesconocido() {
            // The binding is checked before any connection is tried, so no server is needed here;
            // the message must name the rejected binding.
            var ex = Assert.Throws<ArgumentException>(() => new AppServerProxy().Set_Appserver("FTP", "localhost:8808/KNmAdpccWCF"));
            Assert.Contains("FTP", ex.Message);
        }

        [Fact]
        public void ProgramLoginDevuelveLosDatosOElMotivoDelRechazo() {
            IAppServerFacade proxy = servidor.Conectar();
            object dataOut;
            string error;
            Assert.Equal(0, proxy.ProgramLogin(new object[] { "usuario", "clave" }, out dataOut, out error));
            Assert.Equal(new object[] { "usuario" }, dataOut);
            Assert.Equal(1, proxy.ProgramLogin(new object[] { "", "clave" }, out dataOut, out error));
            Assert.Contains("Usuario", error);
        }

        [Fact]
        public void UnaFallaDelServidorLlegaComoCOMExceptionConSuMotivo() {
            IAppServerFacade proxy = servidor.Conectar();
            object dataOut;
            string error;
            var ex = Assert.Throws<COMException>(() => proxy.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Contains("Sesión sin login", ex.Message);
        }

        [Fact]
        public void MidasEscribeLeeYBuscaFilasDeUnProveedor() {
            Midas.IAppServer midas = Conectado();
            object owner = null;
            int errores, recs;
            object delta = new object[] { new object[] { 1, "uno" }, new object[] { 2, "dos" } };
            Assert.Equal(DBNull.Value, midas.AS_ApplyUpdates("Clientes", delta, 0, out errores, ref owner));
            object parametros = DBNull.Value;
            // Count -1 asks for all rows; only this test writes "Clientes", so with the shared
            // server the rows read back are exactly the two just written.
            Assert.Equal(delta, midas.AS_GetRecords("Clientes", -1, out recs, 0, null, ref parametros, ref owner));
            Assert.Equal(2, recs);
            Assert.Equal(new object[] { 2, "dos" }, midas.AS_RowRequest("Clientes", new object[] { 2 }, 0, ref owner));
            Assert.Contains("Clientes", (string)midas.AS_GetProviderNames());
            parametros = new object[] { "p1" };
            midas.AS_Execute("Clientes", "UPDATE", ref parametros, ref owner);
            // AS_Execute stores the parameters per provider, and AS_GetParams reads them back from
            // that shared store.
            Assert.Equal(parametros, midas.AS_GetParams("Clientes", ref owner));
            Assert.Equal(new object[] { "" }, midas.AS_DataRequest("Clientes", DBNull.Value));
        }

        [Fact]
        public void GenericConDBNullEnviaUnTextoVacio() {
            object dataOut;
            Assert.Equal(1, Conectado().Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "", "usuario", null }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidorDevuelveElRelojDelServidor() {
            // Both processes run on this machine, so the server's clock must fall within a minute
            // of the local clock.
            Assert.InRange(Conectado().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void BuscarPathProgramaArregloYActualizarSalidas() {
            AppServerProxy proxy = Conectado();
            object dataOut;
            proxy.BuscarPathProgramaArreglo(new object[] { "NOMINA" }, "", "A", "usuario", out dataOut);
            // The output is the program array followed by the session's user and a null company.
            Assert.Equal(new object[] { "NOMINA", "usuario", null }, dataOut);
            proxy.ActualizarSalidas("NOMINA");
        }

        [Fact]
        public void AsignaEmpresaYEjecutarSQL() {
            AppServerProxy proxy = Conectado();
            object dataOut;
            string error;
            proxy.AsignaEmpresa(new object[] { "EMP1" });
            Assert.Equal(1, proxy.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1", "usuario", "EMP1" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void GenerarRMTDevuelveLaRespuestaDelServidor() {
            Assert.Equal(2, Conectado().GenerarRMT(new object[] { "RMT", 2026 }));
        }

        [Fact]
        public void ProcesarYProgreso() {
            AppServerProxy proxy = Conectado();
            object dataOut;
            string error;
            Assert.Equal(1, proxy.Procesar(new object[] { "P1" }, out dataOut, out error));
            Assert.Equal(new object[] { "P1", "usuario", null }, dataOut);
            // Two inputs give a return of 2 and an output of those two values plus user and null
            // company.
            Assert.Equal(2, proxy.Progreso(new object[] { "P1", 50 }, out dataOut, out error));
            Assert.Equal(new object[] { "P1", 50, "usuario", null }, dataOut);
        }

        [Fact]
        public void TrasReiniciarElServidorVuelveAIngresarYReintenta() {
            AppServerProxy proxy = Conectado();
            // The restart loses the server's sessions and state, so the next call can only succeed
            // if the proxy logs in again with the stored credentials and retries; the null company
            // confirms that this is a new session.
            servidor.Reiniciar();
            object dataOut;
            string error;
            Assert.Equal(1, proxy.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1", "usuario", null }, dataOut);
        }

        [Fact]
        public void DisposeCierraElCanal() {
            AppServerProxy proxy = Conectado();
            proxy.Dispose();
            // Once disposed, any call must fail as a COMException and not through a raw channel
            // error.
            Assert.Throws<COMException>(() => proxy.BuscarFechaServidor());
        }
    }
}
