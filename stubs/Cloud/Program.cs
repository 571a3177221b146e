// Stand-in for the servers the app talks to: the cloud REST API (ObroriaApiBaseUrl), its MQTT-over-WebSocket broker
// (the URL GET /connection answers) and the robot's own HTTP server on its Wi-Fi access point (RobotBaseUrl).
// Start: dotnet run --project stubs/Cloud [-- --CloudPort 5080 --RobotPort 5081]; tests call CloudServer.Start.
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MQTTnet.AspNetCore;

namespace Obroria.Stubs.Cloud
{
    public sealed class CloudServer : IDisposable
    {
        readonly WebApplication _cloud, _robot;
        public Store Store { get; }
        /// <summary>What ObroriaApiBaseUrl must answer, e.g. http://127.0.0.1:5080.</summary>
        public string CloudUrl { get; }
        /// <summary>What RobotBaseUrl must answer, e.g. http://127.0.0.1:5081.</summary>
        public string RobotUrl { get; }
        /// <summary>The broker, as GET /connection answers it, e.g. ws://127.0.0.1:5080/mqtt.</summary>
        public string MqttUrl => "ws" + CloudUrl.Substring(4) + "/mqtt";

        CloudServer(Store store, WebApplication cloud, WebApplication robot)
        {
            Store = store;
            _cloud = cloud;
            _robot = robot;
            CloudUrl = Address(cloud);
            RobotUrl = Address(robot);
        }

        static string Address(WebApplication app) =>
            app.Services.GetRequiredService<Microsoft.AspNetCore.Hosting.Server.IServer>()
                .Features.Get<IServerAddressesFeature>().Addresses.First().Replace("localhost", "127.0.0.1");

        /// <summary>Starts both servers on 127.0.0.1 (a port of 0 takes a free one) and returns once they listen.</summary>
        public static CloudServer Start(int cloudPort = 5080, int robotPort = 5081)
        {
            var store = new Store();

            var cloudBuilder = Builder(cloudPort);
            cloudBuilder.Services.AddHostedMqttServer(o => o.WithoutDefaultEndpoint());
            cloudBuilder.Services.AddMqttConnectionHandler();
            cloudBuilder.Services.AddConnections();
            var cloud = cloudBuilder.Build();
            cloud.UseWebSockets();
            Broker.Map(cloud, store);
            CloudRoutes.Map(cloud, store);
            ThingRoutes.Map(cloud, store);

            var robot = Builder(robotPort).Build();
            RobotAccessPoint.Map(robot, store);

            cloud.StartAsync().GetAwaiter().GetResult();
            robot.StartAsync().GetAwaiter().GetResult();
            return new CloudServer(store, cloud, robot);
        }

        static WebApplicationBuilder Builder(int port)
        {
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions());
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            return builder;
        }

        /// <summary>Blocks until Ctrl+C or SIGTERM stops either server.</summary>
        public void WaitForShutdown() => System.Threading.WaitHandle.WaitAny(new[] { _cloud.Lifetime.ApplicationStopping.WaitHandle, _robot.Lifetime.ApplicationStopping.WaitHandle });

        public void Dispose()
        {
            Task.WaitAll(_cloud.StopAsync(), _robot.StopAsync());
            Task.WaitAll(_cloud.DisposeAsync().AsTask(), _robot.DisposeAsync().AsTask());
        }

        public static void Main(string[] args)
        {
            var config = new ConfigurationBuilder().AddEnvironmentVariables("OBRORIA_STUB_").AddCommandLine(args).Build();
            using var server = Start(config.GetValue("CloudPort", 5080), config.GetValue("RobotPort", 5081));
            Console.WriteLine($"Cloud {server.CloudUrl} (MQTT {server.MqttUrl}), robot access point {server.RobotUrl}. Ctrl+C stops.");
            server.WaitForShutdown();
        }
    }
}
