// Stand-in for the application server that KNmPsadiBD calls, which is a whole host program and
// can't be had here. It hosts ServiceReference.IKNmPsadiWCF over net.tcp, one instance a session,
// answers each operation from its input and prints one line for each call.
using System;
using System.ServiceModel;

namespace KNmPsadiServer
{
    public static class Program
    {
        /// <summary>
        /// Opens the stand-in at net.tcp://pStServidor/pStServicio, the two values KNmPsadi.Set_Appserver takes.
        /// </summary>
        public static ServiceHost Open(string pStServidor, string pStServicio)
        {
            ServiceHost host = new ServiceHost(typeof(KNmPsadiService));
            host.AddServiceEndpoint(typeof(KNmPsadiBD.ServiceReference.IKNmPsadiWCF),
                new NetTcpBinding(SecurityMode.None), "net.tcp://" + pStServidor + "/" + pStServicio);
            host.Open();
            return host;
        }

        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: mono KNmPsadiServer.exe <host:port> <service name>");
                return 2;
            }
            Open(args[0], args[1]);
            Console.WriteLine("KNmPsadiServer stand-in listening on net.tcp://" + args[0] + "/" + args[1] + "; Ctrl+C stops it");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            return 0;
        }
    }
}
