// Runs the device stand-in (DeviceStub) as a console program: dotnet run --project stubs/DeviceStub [udpPort] [tcpPort]
using System;

namespace DeviceStub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int udpPort = args.Length > 0 ? int.Parse(args[0]) : 5000;
            int tcpPort = args.Length > 1 ? int.Parse(args[1]) : udpPort;
            using (DeviceStub device = new DeviceStub(udpPort, tcpPort))
            {
                Console.WriteLine("device stand-in on 127.0.0.1, UDP " + device.UdpPort + ", TCP " + device.TcpPort + "; Enter ends it");
                Console.ReadLine();
            }
        }
    }
}
