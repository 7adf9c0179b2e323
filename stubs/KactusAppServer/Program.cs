// Stand-in for the Kactus application server, a whole ERP back end that nobody serves: it hosts the
// contract of KactusClient.ServiceReference on net.tcp://localhost:PORT/KNmAdpccWCF only so that
// AppServerProxy runs end to end. Its answers come from each call's inputs and a small state in memory.
// Start: mono KactusAppServer.exe PORT; it stops when its standard input ends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KactusClient.ServiceReference;

namespace KactusAppServer {
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerStandIn : IAppServerWcfService {
        // Filas y parámetros de cada proveedor, para todo el servidor.
        private static readonly Dictionary<string, List<object>> filas = new Dictionary<string, List<object>>();
        private static readonly Dictionary<string, object> parametros = new Dictionary<string, object>();
        private string usuario;
        private string empresa;

        private static string Texto(object valor) {
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "[" + string.Join(", ", arreglo.Select(Texto)) + "]";
        }
        private static void Imprimir(string operacion, params object[] args) {
            Console.WriteLine(operacion + "(" + string.Join(", ", args.Select(Texto)) + ")");
        }
        private void Sesion(string operacion, params object[] args) {
            Imprimir(operacion, args);
            if (usuario == null) throw new FaultException("Sesión sin login: " + operacion + " requiere ProgramLogin");
        }
        private static List<object> Filas(string proveedor) {
            List<object> lista;
            if (!filas.TryGetValue(proveedor, out lista)) filas[proveedor] = lista = new List<object>();
            return lista;
        }
        private int ConSesion(object[] pDataIN, out object[] pDataOUT, out string pStError) {
            pDataOUT = pDataIN.Concat(new object[] { usuario, empresa }).ToArray();
            pStError = "";
            return pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
            Sesion("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            lock (filas) Filas(ProviderName).AddRange((object[])Delta);
            ErrorCount = 0;
            return null;
        }
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData) {
            Sesion("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            lock (filas) {
                parametros[ProviderName] = Params;
                List<object> lista = Filas(ProviderName);
                object[] ret = lista.Take(Count == -1 ? lista.Count : Count).ToArray();
                RecsOut = ret.Length;
                return ret;
            }
        }
        public object AS_DataRequest(string ProviderName, object[] Data) {
            Sesion("AS_DataRequest", ProviderName, Data);
            return Data;
        }
        public object AS_GetProviderNames() {
            Sesion("AS_GetProviderNames");
            lock (filas) return string.Join(",", filas.Where(f => f.Value.Count > 0).Select(f => f.Key));
        }
        public object AS_GetParams(string ProviderName, ref object OwnerData) {
            Sesion("AS_GetParams", ProviderName);
            object ret;
            lock (filas) parametros.TryGetValue(ProviderName, out ret);
            return ret;
        }
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
            Sesion("AS_RowRequest", ProviderName, Row, RequestType);
            lock (filas) return Filas(ProviderName).FirstOrDefault(f => Equals(((object[])f)[0], ((object[])Row)[0]));
        }
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
            Sesion("AS_Execute", ProviderName, CommandText, Params);
            lock (filas) parametros[ProviderName] = Params;
        }
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError) {
            Imprimir("ProgramLogin", pDataIN.Take(1).ToArray());
            string user = pDataIN.Length > 0 ? pDataIN[0] as string : null;
            pDataOUT = null;
            if (string.IsNullOrEmpty(user)) {
                pStError = "Usuario no informado";
                return 1;
            }
            usuario = user;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }
        public int Generic(object[] pDataIN, out object[] pDataOUT) {
            Sesion("Generic", pDataIN);
            string error;
            return ConSesion(pDataIN, out pDataOUT, out error);
        }
        public DateTime BuscarFechaServidor() {
            Sesion("BuscarFechaServidor");
            return DateTime.Now;
        }
        public void ActualizarSalidas(string pStCodProg) {
            Sesion("ActualizarSalidas", pStCodProg);
        }
        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT) {
            Sesion("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            string error;
            ConSesion(pArrPrograma, out pDataOUT, out error);
        }
        public int GenerarRMT(object[] pDataIN) {
            Sesion("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }
        public void AsignaEmpresa(object[] pDataIN) {
            Sesion("AsignaEmpresa", pDataIN);
            empresa = Convert.ToString(pDataIN[0]);
        }
        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError) {
            Sesion("EjecutarSQL", pDataIN);
            return ConSesion(pDataIN, out pDataOUT, out pStError);
        }
        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError) {
            Sesion("Progreso", pDataIn);
            return ConSesion(pDataIn, out pDataOut, out pStError);
        }
        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError) {
            Sesion("Procesar", pDataIn);
            return ConSesion(pDataIn, out pDataOut, out pStError);
        }
    }

    public static class Program {
        public static void Main(string[] args) {
            string direccion = "net.tcp://localhost:" + args[0] + "/KNmAdpccWCF";
            ServiceHost host = new ServiceHost(typeof(AppServerStandIn));
            KactusDiscovery.KnownTypesBehavior.Aplicar(host.AddServiceEndpoint(typeof(IAppServerWcfService), new NetTcpBinding(SecurityMode.None), direccion).Contract);
            host.Open();
            Console.WriteLine("Escuchando en " + direccion);
            Console.In.ReadToEnd();
            host.Close();
        }
    }
}
