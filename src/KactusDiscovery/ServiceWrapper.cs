using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a session channel of contract T to the application server over net.tcp.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// The proxy that every call goes through; it is also an IClientChannel.
        /// </summary>
        public T Channel { get; private set; }

        /// <summary>
        /// pStServidor is the server's address (host:port), pStServicio the service's name on it.
        /// </summary>
        public ServiceWrapper(string pStServidor, string pStServicio)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + pStServidor + "/" + pStServicio);
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
