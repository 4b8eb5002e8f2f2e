/*
 * Exposes logbook writing and CSV export to the server SDK. Write forwards a message to a
 * device-control service that is created from its factory on first use, so building the object
 * opens nothing. ExportLogbookEntriesToCsvFile checks the target directory with the exports
 * whitelist provider, copies the time range into an exporter query, and turns the failures it
 * catches into a FaultException carrying a LogbookSearchFaultCode. Dispose releases the
 * device-control service only if Write ever created it.
 */
using System;
using System.Runtime.CompilerServices;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.SDK;
using Ixdalin.Vms.SDK.Internal;
using Ixdalin.Vms.SDK.Internal.ServerSdkContracts;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services.ServerServices.Common;
using Ixdalin.Vms.Server.LogBook.Commons;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;
using Ixdalin.Vms.Shared.WebServices.Contracts.LogbookSearch;

using log4net;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Export;
using Ixdalin.Utilities;
using System.IO;

[assembly: InternalsVisibleTo("ServerSDK.Test")]

namespace Ixdalin.Vms.ServerSDK
{
    internal class LogbookManagerSdkService : ILogbookManagerSdkService, IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(LogbookManagerSdkService));

        /// <summary>
        /// Wrapped in Lazy so the factory's CreateService runs once, on first access; later calls
        /// reuse that instance, and Lazy's default mode makes the first creation thread-safe.
        /// </summary>
        private readonly Lazy<IDeviceControlService> deviceControlService;
        private readonly ILogbookExporter logbookExporter;
        private readonly IWhitelistProvider exportsWhitelistProvider;
        private readonly IMediator mediator;

        public LogbookManagerSdkService(IServiceFactory<IDeviceControlService> deviceControlServiceFactory, ILogbookExporter logbookExporter, IWhitelistProvider exportsWhitelistProvider, IMediator mediator)
        {
            ArgumentGuard.VerifyNullObject(deviceControlServiceFactory, nameof(deviceControlServiceFactory));
            ArgumentGuard.VerifyNullObject(logbookExporter, nameof(logbookExporter));
            ArgumentGuard.VerifyNullObject(exportsWhitelistProvider, nameof(exportsWhitelistProvider));
            ArgumentGuard.VerifyNullObject(mediator, nameof(mediator));

            deviceControlService = new Lazy<IDeviceControlService>(deviceControlServiceFactory.CreateService);
            this.logbookExporter = logbookExporter;
            this.exportsWhitelistProvider = exportsWhitelistProvider;
            this.mediator = mediator;
        }

        public void Write(string message)
        {
            deviceControlService.Value.WriteToLogbook(message, null);
        }
        
        public void ExportLogbookEntriesToCsvFile(LogbookSearchParameters searchParams, string fileName)
        {
            try
            {
                // Null and empty names are both rejected. ArgumentNullException derives from
                // ArgumentException, so it is caught below and reaches the caller as a fault with
                // code InsufficientRights.
                if (string.IsNullOrEmpty(fileName))
                {
                    throw new ArgumentNullException(nameof(fileName));
                }

                // Only the directory part of the path is checked: for C:\Exports\log.csv the
                // provider sees C:\Exports. It runs before the exporter, so a check that throws
                // stops the export.
                exportsWhitelistProvider.DemandExportsAccess(Path.GetDirectoryName(fileName), mediator);

                // Only the start and end times are read from searchParams; no other field of it
                // reaches the exporter.
                var result = logbookExporter.ExportLogbookEntriesToCsvFile(new SearchParameter
                {
                    StartTimeUtc = searchParams.StartTimeUtc,
                    EndTimeUtc = searchParams.EndTimeUtc
                }, fileName);

                // Any result other than Success, such as NoResult, becomes a fault whose FaultCode
                // mirrors the exporter's result.
                if (result != LogbookExportResult.Success)
                {
                    throw new System.ServiceModel.FaultException<LogbookSearchFault>(new LogbookSearchFault { Message = "ExportLogbookEntriesToCsvFile failed. Check SearchResultCode for more details", FaultCode = ConvertSearchResult(result) });
                }
            }
            catch (ArgumentException exc)
            {
                // Catches every ArgumentException from the try block, including
                // ArgumentOutOfRangeException from ConvertSearchResult on an unmapped result, and
                // reports it as InsufficientRights with the exception's message. Faults thrown for
                // a failed export are not ArgumentExceptions and pass through unchanged.
                throw new System.ServiceModel.FaultException<LogbookSearchFault>(new LogbookSearchFault { Message = exc.Message, FaultCode = ConvertSearchResult(LogbookExportResult.InsufficientRights) });
            }
            catch (UnauthorizedAccessException)
            {
                // Any UnauthorizedAccessException from the try block is reported as a disallowed
                // target directory.
                throw new System.ServiceModel.FaultException<LogbookSearchFault>(new LogbookSearchFault { Message = $"Export to '{fileName}' is rejected as the target directory is not allowed for exports.", FaultCode = ConvertSearchResult(LogbookExportResult.InsufficientRights) });
            }
        }

        /// <summary>
        /// Maps each LogbookExportResult to the LogbookSearchFaultCode of the same name; any other
        /// value, such as an integer cast to the enum, throws ArgumentOutOfRangeException.
        /// </summary>
        private static LogbookSearchFaultCode ConvertSearchResult(LogbookExportResult result)
        {
            switch (result)
            {
                case LogbookExportResult.Success:
                    {
                        return LogbookSearchFaultCode.Success;
                    }
                case LogbookExportResult.NoResult:
                    {
                        return LogbookSearchFaultCode.NoResult;
                    }
                case LogbookExportResult.RejectedTimeRange:
                    {
                        return LogbookSearchFaultCode.RejectedTimeRange;
                    }
                case LogbookExportResult.RejectedSearchPattern:
                    {
                        return LogbookSearchFaultCode.RejectedSearchPattern;
                    }
                case LogbookExportResult.FileAccessDenied:
                    {
                        return LogbookSearchFaultCode.FileAccessDenied;
                    }
                case LogbookExportResult.TaskQueueFull:
                    {
                        return LogbookSearchFaultCode.TaskQueueFull;
                    }
                case LogbookExportResult.Running:
                    {
                        return LogbookSearchFaultCode.Running;
                    }
                case LogbookExportResult.InsufficientRights:
                    {
                        return LogbookSearchFaultCode.InsufficientRights;
                    }
                default:
                    {
                        throw new ArgumentOutOfRangeException(nameof(result), result, $@"LogbookSearchFaultCode enum value {result} is not defined.");
                    }
            }
        }

        #region IDisposable

        private bool disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            // IsValueCreated is checked first because reading Value would otherwise create a
            // service only to dispose it.
            if (disposing && deviceControlService.IsValueCreated)
            {
                (deviceControlService.Value as IDisposable)?.Dispose();
            }

            disposed = true;
        }

        #endregion
    }
}
