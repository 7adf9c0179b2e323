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

        /// <param name="valueA">Binding: NET.TCP o HTTP</param>
        /// <param name="valueB">IP del AppServer: host[:puerto][/ruta]</param>
        public ServiceWrapper(string valueA, string valueB) {
            Binding binding;
            string esquema;
            switch (valueA) {
                case "NET.TCP":
                    binding = new NetTcpBinding(SecurityMode.None);
                    esquema = "net.tcp://";
                    break;
                case "HTTP":
                    // El contrato exige sesión: BasicHttpBinding no sirve, se usa sesión confiable.
                    binding = new WSHttpBinding(SecurityMode.None, true);
                    esquema = "http://";
                    break;
                default:
                    throw new ArgumentException("Binding no soportado: " + valueA, "valueA");
            }
            ChannelFactory<T> factory = new ChannelFactory<T>(binding, new EndpointAddress(esquema + valueB));
            KnownTypesBehavior.Aplicar(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }
    }
}
