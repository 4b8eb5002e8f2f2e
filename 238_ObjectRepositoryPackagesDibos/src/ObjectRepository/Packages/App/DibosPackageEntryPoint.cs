using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using log4net;
using ObjectRepository.TypeSystem;
using Ixdalin.Diagnostics;
using System;

namespace ObjectRepository.Packages.App
{
    internal class DibosPackageEntryPoint : EntryPoint
    {
        private static ILog logger;

        /// <summary>
        /// Static class constructor
        /// </summary>
        static DibosPackageEntryPoint()
        {
            // The logger is assigned first so the catch below can report a registration failure.
            logger = LogManager.GetLogger(typeof(DibosPackageEntryPoint));

            try
            {
                // Registration runs once per process, before any entry call, so the data classes
                // of this assembly are known to the type system before they are used.
                TypeManager.RegisterPackages(typeof(DibosPackageEntryPoint).Assembly);
            }
            catch (Exception ex)
            {
                string exceptionString = ExceptionString.GetExceptionString(ex);
                logger.Fatal("Failed to register DibosDataPackages" + Environment.NewLine + exceptionString, ex);
                // Rethrowing makes the type initializer fail, so every later use of this class
                // throws TypeInitializationException instead of running unregistered.
                throw;
            }
        }

        /// <summary>
        /// The entry function called by the Management Service to initiate 
        /// the loading and unloading of this Entrypoint.
        /// </summary>
        /// <param name="msg">The message type associated with the entry invocation.</param>
        /// <param name="data">The data associated with the entry invocation.</param>
        /// <returns>Returns true if the message is successfully handled.</returns>
        [RxEntryPoint]
        private static bool Entry(Message msg, object data)
        {
            // Each call builds a fresh instance; the static constructor has already run by then,
            // so registration happens only once.
            return new DibosPackageEntryPoint().ProcessEntryPoint(msg, data);
        }

        /// <summary>
        /// Defines data loading behavior for this Entrypoint.
        /// </summary>
        /// <param name="data">Data required to load the Entrypoint.</param>
        /// <returns>Returns true if the load is successful.</returns>
        protected override bool OnLoad(object data)
        {
            // Loading needs no work here because package registration is done in the static
            // constructor.
            return true;
        }

        /// <summary>
        /// Defines Entrypoint unloading behavior.
        /// </summary>
        /// <param name="data">Data required to unload the Entrypoint</param>
        /// <returns>Returns true if Entrypoint unloading is successful.</returns>
        protected override bool OnUnload(object data)
        {
            return true;
        }
    }
}
