// Hace la parte del host Delphi: crea AppServerProxy, se conecta, ingresa y usa los datos MIDAS.
// Uso: mono KactusClient.Example.exe NET.TCP localhost:8808/KNmAdpccWCF usuario clave
using System;
using KactusClient;

namespace KactusClient.Example {
    public static class Program {
        public static int Main(string[] args) {
            AppServerProxy proxy = new AppServerProxy();
            IAppServerFacade facade = proxy;
            facade.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            // A result of 1 means the server rejected the login and error holds its reason;
            // args[2] and args[3] are the user and the password.
            if (facade.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error) == 1) {
                Console.WriteLine("Login rechazado: " + error);
                return 1;
            }

            // The same proxy also serves the MIDAS interface and reuses the session opened by the
            // login.
            Midas.IAppServer midas = proxy;
            object owner = null;
            object parametros = DBNull.Value;
            int errores, registros;
            // The delta is an array of rows, each row an object[] of field values.
            midas.AS_ApplyUpdates("Empleados", new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" } }, 0, out errores, ref owner);
            // Count -1 requests every record, and the result is cast to an array of rows.
            foreach (object[] fila in (object[])midas.AS_GetRecords("Empleados", -1, out registros, 0, null, ref parametros, ref owner)) {
                Console.WriteLine("Fila: " + string.Join(", ", fila));
            }
            Console.WriteLine("Fecha del servidor: " + facade.BuscarFechaServidor());
            // After Dispose the channel is closed and further calls on this proxy fail.
            proxy.Dispose();
            return 0;
        }
    }
}
