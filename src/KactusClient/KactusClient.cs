/*
 * Exposes a COM-visible proxy whose methods forward each call to a WCF service channel. Before
 * forwarding, they turn COM variants such as DBNull and untyped objects into the object arrays the
 * service contract expects. Set_Appserver must run first, because it builds the channel and
 * records the binding and address. ProgramLogin then records the login input, so InicializaServer
 * can rebuild the channel and log in again with the same data. On a lost connection or a timeout,
 * several methods reconnect that way and retry once; others report a fixed inactivity message, and
 * ProgramLogin and Procesar return 0 with the error text.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace KactusClient {
    /// <summary>
    /// Interface exported to COM with the operations outside the Midas interface; its members take
    /// and return plain object and string values so COM callers can pass variants, and
    /// AppServerProxy converts them to the typed arrays of the service contract.
    /// </summary>
    [ComVisible(true)]
    [Guid("51DA1D4B-A611-47A7-BE3E-DCBA6A2E7536")]
    public interface IAppServerFacade {
        void Set_Appserver(string binding, string direccion);
        /// <summary>
        /// Returns the service's login code; when the login is replayed during a reconnect, only a
        /// return of 1 is treated as a failed login.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
        int Progreso(Object pDataIn, out Object pDataOut, out String pStError);
        int Procesar(Object pDataIn, out Object pDataOut, out String pStError);
    }

    /// <summary>
    /// Class that COM clients create by its ProgId; its state is one service channel plus the
    /// connection and login data needed to recreate that channel after a failure.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("472C7381-374D-4DE8-8551-0B5ED15519F2")]
    [ProgId("KNmAdpccBD.KNmAdpcc")]
    public class AppServerProxy : IAppServerFacade, Midas.IAppServer, IDisposable {

        /// <summary>
        /// Null until Set_Appserver runs and replaced on every reconnect, so each method reads it
        /// again after InicializaServer instead of keeping a copy.
        /// </summary>
        private ServiceReference.IAppServerWcfService com;
        /// <summary>
        /// Text appended to the exception type name when a lost connection or timeout is reported
        /// instead of retried.
        /// </summary>
        private string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        //Logins
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Binding and address from the last Set_Appserver call, reused by InicializaServer to
        /// build a fresh channel.
        /// </summary>
        private string g_binding;
        private string g_direccion;

        #region Conexiones

        /// <summary>
        /// Intenta inicializar el AppServer y con los datos ingresados en el Login anterior
        /// </summary>
        private void InicializaServer() {
            // A new channel is built because a faulted WCF channel cannot be used again, and the
            // contract requires a session, so the login has to be repeated on the new channel.
            Set_Appserver(g_binding, g_direccion);
            // If the replayed login itself hits a lost connection or timeout, ProgramLogin returns
            // 0 rather than 1, so nothing is thrown here and the caller's retry goes ahead on the
            // new channel.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1) {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Método que a través de los datos entregados por COM, se conecta al AppServer
        /// </summary>
        /// <param name="binding">Parametro para establecer el Bindings(NET.TCP, HTTP, etc)</param>
        /// <param name="direccion">Parametro para establecer la IP</param>
        public void Set_Appserver(string binding, string direccion) {
            // Binding and address are stored first so InicializaServer can later repeat this same
            // call.
            g_binding = binding;
            g_direccion = direccion;
            com = new ServiceWrapper<ServiceReference.IAppServerWcfService>(binding, direccion).Channel;
        }
        private void OnChannelFaulted(object sender,EventArgs e) {
        }
        /// <summary>
        /// Este método implementa la librería IDisposable, y como el componente levanta una ventana 
        /// de formulario, para que el explorador de KNAsis automáticamente, cierre el servicio que 
        /// se quedaría inactivo Sin este método de desconección, el componente de la BD quedaría abierto 
        /// después de la utilización del COM.
        /// </summary>
        public void Dispose() {
            if (com != null) {
                // Close on a faulted WCF channel throws, so a faulted channel is aborted instead;
                // a channel that was never created is skipped.
                if (((IClientChannel)com).State == CommunicationState.Faulted) {
                    ((IClientChannel)com).Abort();
                } else {
                    ((IClientChannel)com).Close();
                }
            }
        }

        #endregion

        #region COM EXPORTADO
        /// <summary>
        /// Método que realiza la popular del Data en el cliente.
        /// </summary>
        /// <param name="ProviderName">Nombre del proveedor</param>
        /// <param name="Delta">Objeto delta</param>
        /// <param name="MaxErrors">Máximo de errores a aceptar </param>
        /// <param name="ErrorCount">Retornar cantidad de errores</param>
        /// <param name="OwnerData">Parámetros que son adicionales</param>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors,
                                      out int ErrorCount, ref object OwnerData) {
            // FaultException is caught before CommunicationException because it derives from it,
            // so a fault sent back by the server becomes a COMException instead of triggering a
            // reconnect.
            try {
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is replaced by DBNull.Value, which COM interop hands to the caller
                // as a Null variant.
                if (ret == null) return DBNull.Value;
                else return ret;
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException) {
                // Reconnect, replay the login and retry once; the retry runs inside the catch
                // block, so if it fails too, the clauses below do not catch it and the exception
                // reaches the caller without conversion to COMException.
                InicializaServer();
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ret == null) return DBNull.Value;
                else return ret;
            } catch (TimeoutException) {
                InicializaServer();
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ret == null) return DBNull.Value;
                else return ret;
            } catch (Exception ex) {
                // Any other error becomes a COMException whose message is the full type name
                // joined directly to the message text, with no separator between them.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut,
                                    int Options, string CommandText, ref object Params, ref object OwnerData) {
            // A missing command text becomes an empty string, and a DBNull parameter becomes an
            // empty string that the next step wraps.
            if (CommandText == null) CommandText = "";

            if (Params is DBNull)
                Params = "";

            // The contract needs an object array, so an array passes through and any other value
            // is wrapped; for example DBNull becomes "" and then [""], while {1, 2} stays {1, 2}.
            object[] par;
            if (Params is object[] && !(Params is DBNull)) {
                par = (object[])Params;
            } else {
                par = new object[1];
                par[0] = Params;
            }

            try {
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref par, ref OwnerData);
                // The ref argument is reset to an empty string after the call, so the caller never
                // receives the parameter array the service may have written back into par.
                Params = "";
                return ret;
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException) {
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref par, ref OwnerData);
                Params = "";
                return ret;
            } catch (TimeoutException) {
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref par, ref OwnerData);
                Params = "";
                return ret;
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_DataRequest(string ProviderName, object Data) {
            object[] par;
            // Only DBNull is replaced by a one-element array holding an empty string; any other
            // value is cast to object[], and because the cast sits before the try, a non-array
            // value raises InvalidCastException directly.
            if (!(Data is DBNull)) {
                par = (object[])Data;
            } else {
                par = new object[1];
                par[0] = "";
            }
            try {
                return com.AS_DataRequest(ProviderName, par);
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException) {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, par);
            } catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetProviderNames() {
            try {
                return com.AS_GetProviderNames();
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException) {
                InicializaServer();
                return com.AS_GetProviderNames();
            } catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetParams(string ProviderName, ref object OwnerData) {
            try {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException) {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            } catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_RowRequest(string ProviderName, object Row, int
                                    RequestType, ref object OwnerData) {
            try {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException) {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            } catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }
        public void AS_Execute(string ProviderName, string CommandText, ref object
                            Params, ref object OwnerData) {
            try {
                // This call never reconnects: a lost connection is reported with its own message
                // and a timeout with the inactivity message.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException ex) {
                throw new COMException(ex.Message);
            } catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError) {
            try {
                // The input is saved before the cast and the call so InicializaServer can replay
                // exactly this login later, even if this attempt fails.
                g_data_in = p_data_in;
                object[] dataIn = (object[])p_data_in;
                object[] data_out;
                int ret = com.ProgramLogin(dataIn, out data_out, out p_txtError);
                p_data_out = data_out;
                return ret;
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException ex) {
                // A lost connection or timeout is not thrown; the caller gets 0 as the result, the
                // number 0 as output data and the exception message as the error text.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            } catch (TimeoutException ex) {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            } catch (Exception ex) {
                throw new COMException(ex.Message);
            }
        }
        public int Generic(object pDataIN, out object pDataOUT) {
            object[] dataIn;
            // A DBNull input is sent as a one-element array holding an empty string; any other
            // value must be an object array, and this cast is also outside the try.
            if (pDataIN is DBNull) {
                dataIn = new object[1];
                dataIn[0] = "";
            } else dataIn = (object[])pDataIN;
            try {
                object[] data;
                int ret = com.Generic(dataIn, out data);
                pDataOUT = data;
                return ret;
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException ex) {
                // This method never reconnects; both a lost connection and a timeout are reported
                // as the exception type name followed by the inactivity message.
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            } catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }
        /// <summary>
        /// Like Generic, this method and the three after it never reconnect; their messages put two
        /// spaces between the exception type name and the text.
        /// </summary>
        public DateTime BuscarFechaServidor() {
            try {
                return com.BuscarFechaServidor();
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException ex) {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            } catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void ActualizarSalidas(string pStCodProg) {
            try {
                com.ActualizarSalidas(pStCodProg);
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException ex) {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            } catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT) {
            try {
                // The cast runs inside the try, so a non-array argument comes back as a
                // COMException naming InvalidCastException.
                object[] arrPrograma = (object[])pArrPrograma;
                object[] dataOut;
                com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out dataOut);
                pDataOUT = dataOut;
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException ex) {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            } catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }
        public int GenerarRMT(Object pDataIN) {
            try {
                object[] dataIn = (object[])pDataIN;
                return com.GenerarRMT(dataIn);
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException ex) {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            } catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void AsignaEmpresa(Object pDataIN) {
            try {
                object[] dataIn = (object[])pDataIN;
                com.AsignaEmpresa(dataIn);
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException ex) {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            } catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// This method and Progreso retry once after both a lost connection and a timeout, using
        /// the login replay in InicializaServer.
        /// </summary>
        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError) {
            try {
                object[] dataIn = (object[])pDataIN;
                object[] dataOut;
                int ret = com.EjecutarSQL(dataIn, out dataOut, out pStError);
                pDataOUT = dataOut;
                return ret;
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException) {
                InicializaServer();
                // The local dataIn from the try block is out of scope in the catch block, so the
                // input is cast again for the retry.
                object[] dataIn1 = (object[])pDataIN;
                object[] dataOut1;
                int ret1 = com.EjecutarSQL(dataIn1, out dataOut1, out pStError);
                pDataOUT = dataOut1;
                return ret1;
            } catch (TimeoutException) {
                InicializaServer();
                object[] dataIn1 = (object[])pDataIN;
                object[] dataOut1;
                int ret1 = com.EjecutarSQL(dataIn1, out dataOut1, out pStError);
                pDataOUT = dataOut1;
                return ret1;
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int Progreso(Object pDataIn, out Object pDataOut, out String pStError) {
            try {
                object[] dataIn = (object[])pDataIn;
                object[] dataOut;
                int ret = com.Progreso(dataIn, out dataOut, out pStError);
                pDataOut = dataOut;
                return ret;
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException) {
                InicializaServer();
                object[] dataIn1 = (object[])pDataIn;
                object[] dataOut1;
                int ret1 = com.Progreso(dataIn1, out dataOut1, out pStError);
                pDataOut = dataOut1;
                return ret1;
            } catch (TimeoutException) {
                InicializaServer();
                object[] dataIn1 = (object[])pDataIn;
                object[] dataOut1;
                int ret1 = com.Progreso(dataIn1, out dataOut1, out pStError);
                pDataOut = dataOut1;
                return ret1;
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Like ProgramLogin, this method reports a lost connection or timeout through its return
        /// value and error text instead of throwing or retrying.
        /// </summary>
        public int Procesar(Object pDataIn, out Object pDataOut, out String pStError) {
            try {
                object[] dataIn = (object[])pDataIn;
                object[] dataOut;
                int ret = com.Procesar(dataIn, out dataOut, out pStError);
                pDataOut = dataOut;
                return ret;
            } catch (System.ServiceModel.FaultException ex) {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException ex) {
                // Output data is set to the number 0 rather than an array, so callers must check
                // the return value and error text before reading it.
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
                
            } catch (TimeoutException ex) {
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion
    }
}
