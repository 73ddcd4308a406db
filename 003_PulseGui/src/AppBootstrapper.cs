/*
 * Wires Caliburn.Micro to a Simple Injector container and starts the app as a single instance.
 * Configure builds and verifies the container, and Caliburn's GetInstance, GetAllInstances and
 * BuildUp calls resolve through it. OnStartup shows the shell only when this process is the first
 * to create the named mutex.
 */
using Caliburn.Micro;
using Pulse.Core;
using Pulse.Core.Log;
using Pulse.Gui.Log;
using SimpleInjector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Threading;

namespace Pulse.Gui {
    class AppBootstrapper : BootstrapperBase {
        private Container _container;

        /// <summary>
        /// Static so the mutex stays referenced for the whole process once OnStartup creates it.
        /// </summary>
        private static Mutex _mutex;


        public AppBootstrapper() : base(true) {
            Initialize();
        }

        protected override void Configure() {
            this._container = new Container();


            this._container.Register<IWindowManager, WindowManager>();
            this._container.RegisterSingleton<IEventAggregator, EventAggregator>();
            // These are singletons so every view model shares one event aggregator, the shell and
            // the rules screen share one core and one logger, and log entries build up in a single
            // log view.
            this._container.RegisterSingleton<CoreManager>();
            this._container.RegisterSingleton<LogViewModel>();
            this._container.RegisterSingleton<Logger>();

            // Verify checks every registration up front, so a broken dependency graph fails at
            // startup rather than on first resolve.
            this._container.Verify();
        }

        protected override object GetInstance(Type service, string key) {
            return this._container.GetInstance(service);
        }

        protected override IEnumerable<object> GetAllInstances(Type service) {
            // Asks the container for an IEnumerable of the service, and falls back to an empty
            // sequence when the result can't be cast.
            return ((IServiceProvider)this._container).GetService(typeof(IEnumerable<>).MakeGenericType(service)) as IEnumerable<object> ?? Enumerable.Empty<object>();
        }

        protected override IEnumerable<Assembly> SelectAssemblies() {
            return new[] {
                Assembly.GetExecutingAssembly()
            };
        }

        protected override void BuildUp(object instance) {
            // Passing true makes GetRegistration throw for a type the container cannot produce.
            this._container.GetRegistration(instance.GetType(), true).Registration.InitializeInstance(instance);
        }


        protected override void OnStartup(object sender, StartupEventArgs e) {
            bool createdNew;
            // createdNew reports whether this call made the mutex, so a second launch sees false
            // and shuts down without showing a window.
            _mutex = new Mutex(true, "Pulse", out createdNew);
            if (createdNew)
            {
                DisplayRootViewFor<ShellViewModel>();
                return;
            }
            else
            {
                Application.Current.Shutdown();
            }
        }
    }
}
