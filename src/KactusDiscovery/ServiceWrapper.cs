using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace KactusDiscovery {
    /// <summary>
    /// Crea el canal WCF de T hacia el AppServer con el Binding y la IP que entrega el COM.
    /// </summary>
    /// <typeparam name="T">Contrato del servicio</typeparam>
    public class ServiceWrapper<T> {
        public T Channel { get; private set; }

        /// <param name="binding">Binding: NET.TCP o HTTP</param>
        /// <param name="direccion">IP del AppServer: host[:puerto][/ruta]</param>
        public ServiceWrapper(string binding, string direccion) {
            Binding enlace;
            string esquema;
            // The match is exact and case-sensitive. For example, "net.tcp" or "FTP" throws
            // ArgumentException with the value in the message.
            switch (binding) {
                case "NET.TCP":
                    // The server's binding also uses SecurityMode.None, and both ends must agree
                    // on security for the connection to open.
                    enlace = new NetTcpBinding(SecurityMode.None);
                    esquema = "net.tcp://";
                    break;
                case "HTTP":
                    // El contrato exige sesión: BasicHttpBinding no sirve, se usa sesión confiable.
                    enlace = new WSHttpBinding(SecurityMode.None, true);
                    esquema = "http://";
                    break;
                default:
                    throw new ArgumentException("Binding no soportado: " + binding, "binding");
            }
            ChannelFactory<T> factory = new ChannelFactory<T>(enlace, new EndpointAddress(esquema + direccion));
            // This must run before CreateChannel so that the known types are in place when the
            // factory opens.
            KnownTypesBehavior.Aplicar(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }
    }
}
