/*
 * Entry point: builds the default ASP.NET Core web host with Startup and blocks in Run until the
 * host shuts down.
 */
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;

namespace FormService
{
    public class Program
    {
        public static void Main(string[] args)
        {
            CreateWebHostBuilder(args).Build().Run();
        }

        public static IWebHostBuilder CreateWebHostBuilder(string[] args) =>
            WebHost.CreateDefaultBuilder(args).UseStartup<Startup>();
    }
}
