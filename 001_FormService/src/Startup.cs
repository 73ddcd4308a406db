/*
 * Wires the web app. Every service is registered as a singleton, so all requests share one
 * instance of each. MVC is told about the assembly's controllers and its precompiled Razor view.
 * Requests under /files go to the tus upload middleware, and all other requests go through MVC.
 */
using System;
using FormService.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Razor.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Stubs.Tus;

[assembly: RazorCompiledItem(typeof(AspNetCore._Views_Home_GdHome_cshtml), "mvc.1.0.view", "/Views/Home/GdHome.cshtml")]

namespace FormService
{
    public class Startup
    {
        public void ConfigureServices(IServiceCollection services)
        {
            // As singletons, these services and any state they hold live for the whole process and
            // must handle concurrent requests.
            services.AddSingleton<IFileService, FileService>();
            services.AddSingleton<IFileUploadService, FileUploadService>();
            services.AddSingleton<IFormTemplateService, FormTemplateService>();
            services.AddSingleton<IFormViewerService, FormViewerService>();
            services.AddSingleton<IMetadataService, MetadataService>();
            services.AddSingleton<IPrinterService, PrinterService>();
            services.AddSingleton<IProcessService, ProcessService>();
            // TusService is registered by its concrete type so that Configure can receive it as a
            // parameter.
            services.AddSingleton<TusService>();

            services.AddMvc().ConfigureApplicationPartManager(manager =>
            {
                // The AssemblyPart supplies the controllers, and the CompiledRazorAssemblyPart
                // supplies the GdHome view named in the RazorCompiledItem attribute above.
                manager.ApplicationParts.Add(new AssemblyPart(typeof(Startup).Assembly));
                manager.ApplicationParts.Add(new CompiledRazorAssemblyPart(typeof(Startup).Assembly));
            });
        }

        public void Configure(IApplicationBuilder app, IConfiguration configuration, TusService tusService)
        {
            // Map branches the pipeline and strips the /files prefix, so these requests never
            // reach MVC. The cast fixes the delegate type that is handed to the middleware
            // constructor together with the configured upload folder.
            app.Map("/files", tus => tus.UseMiddleware<TusUploadMiddleware>(configuration["Upload:Folder"], (Action<string>)tusService.ProcessFileId));
            // An empty path resolves to Home/GdHome.
            app.UseMvc(routes => routes.MapRoute("default", "{controller=Home}/{action=GdHome}/{id?}"));
        }
    }
}
