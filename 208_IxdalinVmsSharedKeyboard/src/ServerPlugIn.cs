/*
 * On module start, finds every decoder object in the broker that has a keyboard configured and
 * creates one ServerKeyboard per decoder. Each keyboard gets the shared services plus the
 * decoder's id, address, password and keyboard port, and then starts following its decoder's
 * connection state. On module stop every keyboard is disposed and the list cleared. Initialize and
 * shutdown do nothing.
 */
using System;
using System.Collections.Generic;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.AnalogMonitor.Services;
using Ixdalin.Vms.Shared.Dome.Services;
using Ixdalin.Vms.Shared.Dome.Services.DomeReservation;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.VcsServices;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Shared.Keyboard
{
    internal class ServerPlugIn : IStartAware
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ServerPlugIn));
        private readonly IObjectBroker broker;
        private readonly IVcsDeviceFactory vcsDeviceFactory;
        private readonly ICallSequencerManager callSequencerManager;
        /// <summary>
        /// Holds the keyboards created in StartModule until StopModule disposes them.
        /// </summary>
        private readonly List<ServerKeyboard> keyboards = new List<ServerKeyboard>();

        public ServerPlugIn(IObjectBroker theBroker, IVcsDeviceFactory vcsDeviceFactory, ICallSequencerManager callSequencerManager)
        {
            broker = theBroker;
            this.vcsDeviceFactory = vcsDeviceFactory;
            this.callSequencerManager = callSequencerManager;
        }

        void IStartAware.StopModule(StartContext context)
        {
            logger.InfoFormat("stopping server keyboards ...");
            // Each keyboard is disposed before the list is cleared, so each unsubscribes from its
            // decoder and stops its timer.
            foreach (var serverKeyboard in keyboards)
            {
                serverKeyboard.Dispose();
            }
            logger.InfoFormat("... stopping server keyboards finished");
            keyboards.Clear();
        }

        void IStartAware.StartModule(StartContext context)
        {
            var monitorService = ServiceProvider.GetObject<IAnalogMonitorService>();
            var cameraFinder = ServiceProvider.GetObject<ICameraDiscoveryService>();
            // The dome locker factory is fetched by a named registration and shared by every
            // keyboard.
            var domeLockerFactory = ServiceProvider.GetObject<IDomeLockerFactory>("ServerDomeLockerFactory");

            var decoders = new List<VcsDecoderDeviceDataObject>();
            // Decoders are collected first so the total is known for the log lines.
            foreach (VcsDecoderDeviceDataObject decoderDevice in broker[typeof (VcsDecoderDeviceDataObject)])
            {
                if (decoderDevice.Keyboard != null)
                {
                    decoders.Add(decoderDevice);
                }
            }

            logger.InfoFormat("Creating {0} server keyboards ...", decoders.Count);

            int count = 1;
            foreach (var decoderDevice in decoders)
            {
                var keyboardData = (IntuiKeyDataObject)decoderDevice.Keyboard;
                // The keyboard data is cast to IntuiKeyDataObject; a keyboard of another type
                // makes the cast throw and ends the loop, leaving earlier keyboards running. The
                // port is narrowed to ushort here.
                var serverKeyboard = new ServerKeyboard(domeLockerFactory, monitorService, cameraFinder, vcsDeviceFactory, callSequencerManager, decoderDevice.Id, decoderDevice.NetworkAddress, decoderDevice.Password, (ushort)keyboardData.Connection.Port);
                keyboards.Add(serverKeyboard);
                serverKeyboard.ConnectAsynchronously();
                // count++ inside the call logs 1/N for the first decoder, 2/N for the next, and so
                // on.
                logger.InfoFormat("{0}/{1} created keyboard for decoder {2}", count++, decoders.Count, decoderDevice.NetworkAddress);
            }
        }

        void IStartAware.InitializeModule()
        {
        }

        void IStartAware.ShutdownModule()
        {
        }
    }
}
