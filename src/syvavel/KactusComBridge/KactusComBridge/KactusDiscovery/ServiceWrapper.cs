using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Crea el canal WCF hacia el servicio del grupo en el servidor (net.tcp://servidor/grupo)
    /// </summary>
    public class ServiceWrapper<T>
    {
        private readonly T channel;

        /// <param name="server">Nombre del servidor, puede llevar el puerto (localhost:8523)</param>
        /// <param name="group">Grupo al cual hace el login</param>
        public ServiceWrapper(String server, String group)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                                                              new EndpointAddress("net.tcp://" + server + "/" + group));
            // The channel connects on its first call, so an unreachable server fails there rather
            // than here.
            channel = factory.CreateChannel();
        }

        public T Channel
        {
            get { return channel; }
        }
    }
}
