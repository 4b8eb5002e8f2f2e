/*
 * Turns access-control requests that name repository GUIDs into commands for an ACS server. Each
 * door, relay and reader method first looks up the device object in the broker to get its
 * AcsEntityId. It then wraps that id in a command and passes it to ExecuteCommandAsynchronously,
 * which gets a connected proxy from the shared AcsProxyCache and runs the command without the
 * caller waiting. Credential holder lookups start one task per query and block until all of them
 * finish. Each query returns a result object whose ResultCode reports success or the kind of
 * failure.
 */
namespace Ixdalin.Vms.Backend.Access.AcsControlProxy.Imp
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Threading.Tasks;
  using Ixdalin.Infrastructure.ArgumentGuard;
  using Ixdalin.Utilities;
  using Ixdalin.Vms.Backend.CentralServer.Access.AcsCommandProxy;
  using Ixdalin.Vms.Shared.Access.AcsWrapper.Contracts.Commands;
  using Ixdalin.Vms.Shared.Access.AcsWrapper.Contracts.Entities;
  using Ixdalin.Vms.Shared.Access.AcsWrapper.Contracts.Services;
  using Ixdalin.Vms.Shared.Subsystem.Contracts;
  using Ixdalin.Vms.Shared.WebServices.Contracts;
  using log4net;
  using ObjectRepository;
  using ObjectRepository.Packages.OtherDevices.AccessControl;
  
  /// <summary>
  /// Implementation of <see cref="IAcsControlProxy"/> specialized for commands.
  /// </summary>
  public class AcsControlProxyImpl : IAcsControlProxy
  {
    [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1311:StaticReadonlyFieldsMustBeginWithUpperCaseLetter", Justification = "Field name is produced by the log manager.")]
    private static readonly ILog Logger = LogManager.GetLogger(typeof(AcsControlProxyImpl));

    /// <summary>
    /// Object repository used here to resolve device ids and, inside proxyCache, to resolve ACS
    /// server records.
    /// </summary>
    private readonly IObjectBroker broker;
    private readonly AcsProxyCache proxyCache;

    /// <summary>
    /// Initializes a new instance of the <see cref="AcsControlProxyImpl"/> class.
    /// </summary>
    /// <param name="acsConnector">Connector object to the ACS service.</param>
    /// <param name="broker">Object repository.</param>
    public AcsControlProxyImpl(ISubsystemConnector acsConnector, IObjectBroker broker)
    {
      this.broker = broker;
      // The cache keeps one connected proxy per ACS server id, so repeated commands to the same
      // server reuse its connection.
      this.proxyCache = new AcsProxyCache(acsConnector, this.broker);
    }

    /// <inheritdoc />
    public void GrantAccess(Guid acsServerId, Guid acsReaderId)
    {
      // The device lookup comes first: an unknown reader id is logged and the call returns without
      // contacting any server.
      var acsReader = this.broker.GetObjectById<CredentialReaderDeviceDataObject>(acsReaderId);
      if (acsReader == null)
      {
        Logger.ErrorFormat("AcsReader with ReaderId {0} not found.", acsReaderId);
        return;
      }

      // The command carries the reader's AcsEntityId, which is the identifier the ACS side uses,
      // not the repository GUID.
      IAcsCommand command = new AcsReaderGrantAccess(acsReader.AcsEntityId);
      // Not awaited: GrantAccess returns as soon as the command is started, and any failure shows
      // up only in the log.
      this.ExecuteCommandAsynchronously(acsServerId, command);
    }

    /// <inheritdoc />
    public void GrantAccess(Guid acsServerId, Guid acsReaderId, string credentialId)
    {
      var acsReader = this.broker.GetObjectById<CredentialReaderDeviceDataObject>(acsReaderId);
      if (acsReader == null)
      {
        Logger.ErrorFormat("AcsReader with ReaderId {0} not found.", acsReaderId);
        return;
      }

      // This overload answers one specific credential presentation, so the credential id travels
      // with the command. DenyAccess below builds the matching deny response.
      IAcsCommand command = new AcsReaderResponseGrantAccess(acsReader.AcsEntityId, credentialId);
      this.ExecuteCommandAsynchronously(acsServerId, command);
    }

    /// <inheritdoc />
    public void DenyAccess(Guid acsServerId, Guid acsReaderId, string credentialId)
    {
      var acsReader = this.broker.GetObjectById<CredentialReaderDeviceDataObject>(acsReaderId);
      if (acsReader == null)
      {
        Logger.ErrorFormat("AcsReader with ReaderId {0} not found.", acsReaderId);
        return;
      }

      IAcsCommand command = new AcsReaderResponseDenyAccess(acsReader.AcsEntityId, credentialId);
      this.ExecuteCommandAsynchronously(acsServerId, command);
    }

    /// <inheritdoc/>
    public CredentialHolderResult[] GetCredentialHolderInfos(CredentialHolderQueryParameters[] credentialHoldersId)
    {
      // A null array throws through ArgumentGuard. An empty array gives an empty result array,
      // because WhenAll over no tasks completes at once.
      ArgumentGuard.VerifyNullObject(credentialHoldersId, "credentialHoldersId");

      Task<CredentialHolderResult>[] credentialHolderTasks = new Task<CredentialHolderResult>[credentialHoldersId.Length];
      for (int i = 0; i < credentialHoldersId.Length; i++)
      {
        var credentialHolderParams = credentialHoldersId[i];
        Guid acsServerId = credentialHolderParams.AcsDeviceGuid;
        string credentialId = credentialHolderParams.CredentialId;        
        // Every lookup starts before any is awaited, so queries for different servers run
        // concurrently.
        credentialHolderTasks[i] = this.GetCredentialHolderInfoAsync(acsServerId, credentialId, credentialHolderParams.IsPhotoRequested);
      }

      // Blocks the calling thread until every task finishes. WhenAll keeps input order, so result
      // i answers query i. Non-critical failures are already turned into a ResultCode per query.
      return Task.WhenAll(credentialHolderTasks).Result;
    }

    /// <inheritdoc />
    public void LockDoor(Guid acsServerId, Guid doorId)
    {
      var doorDevice = this.broker.GetObjectById<DoorDeviceDataObject>(doorId);
      if (doorDevice == null)
      {
        Logger.ErrorFormat("Door with Id {0} not found.", doorId);
        return;
      }

      IAcsCommand command = new AcsLockDoorCommand(doorDevice.AcsEntityId);
      this.ExecuteCommandAsynchronously(acsServerId, command);
    }

    /// <inheritdoc />
    public void UnlockDoor(Guid acsServerId, Guid doorId)
    {
      var doorDevice = this.broker.GetObjectById<DoorDeviceDataObject>(doorId);
      if (doorDevice == null)
      {
        Logger.ErrorFormat("Door with Id {0} not found.", doorId);
        return;
      }

      IAcsCommand command = new AcsUnlockDoorCommand(doorDevice.AcsEntityId);
      this.ExecuteCommandAsynchronously(acsServerId, command);
    }

    /// <inheritdoc />
    public void SecureDoor(Guid acsServerId, Guid doorId)
    {
      var doorDevice = this.broker.GetObjectById<DoorDeviceDataObject>(doorId);
      if (doorDevice == null)
      {
        Logger.ErrorFormat("Door with Id {0} not found.", doorId);
        return;
      }

      IAcsCommand command = new AcsSecureDoorCommand(doorDevice.AcsEntityId);
      this.ExecuteCommandAsynchronously(acsServerId, command);
    }

    /// <inheritdoc />
    public void OpenRelay(Guid acsServerId, Guid relayId)
    {
      var relayDevice = this.broker.GetObjectById<ControllerRelayDeviceDataObject>(relayId);
      if (relayDevice == null)
      {
        Logger.ErrorFormat("Relay with Id {0} not found.", relayId);
        return;
      }

      IAcsCommand command = new AcsOpenRelayCommand(relayDevice.AcsEntityId);
      this.ExecuteCommandAsynchronously(acsServerId, command);
    }

    /// <inheritdoc />
    public void CloseRelay(Guid acsServerId, Guid relayId)
    {
      var relayDevice = this.broker.GetObjectById<ControllerRelayDeviceDataObject>(relayId);
      if (relayDevice == null)
      {
        Logger.ErrorFormat("Relay with Id {0} not found.", relayId);
        return;
      }

      IAcsCommand command = new AcsCloseRelayCommand(relayDevice.AcsEntityId);
      this.ExecuteCommandAsynchronously(acsServerId, command);
    }

    private async Task<CredentialHolderResult> GetCredentialHolderInfoAsync(Guid acsServerId, string credentialId, bool isPhotoRequested)
    {
      ISubsystemProxy acsProxy = await this.proxyCache.GetProxyAsync(acsServerId);

      // These defaults are what every failure path returns: empty names and no photo or
      // properties, with only ResultCode differing.
      var holderResult = new CredentialHolderResult()
      {
        AcsDeviceGuid = acsServerId,
        CredentialId = credentialId,
        FirstName = string.Empty,
        LastName = string.Empty,
        Photo = null,
        Properties = null
      };

      IAcsCredentialHolderService credentialHolderService;
      // A null proxy (empty or unknown server id, or a failed connect) and a proxy without the
      // holder service are both reported as ErrorDeviceUnavailable.
      if (acsProxy == null 
        || !acsProxy.ServiceProvider.TryGetService(out credentialHolderService))
      {
        holderResult.ResultCode = CredentialHolderResultCode.ErrorDeviceUnavailable;
        return holderResult;
      }

      try
      {
        // A null holder means the server does not know this credential.
        AcsCredentialHolder holderInfo = await credentialHolderService.GetCredentialHolderAsync(credentialId, default(System.Threading.CancellationToken));
        if (holderInfo == null)
        {
          holderResult.ResultCode = CredentialHolderResultCode.ErrorCredentialHolderNotFound;
          return holderResult;
        }

        byte[] photo = null;
        if (isPhotoRequested)
        {
          photo = await credentialHolderService.GetPhotoAsync(credentialId, default(System.Threading.CancellationToken));
          // When a photo was requested, a missing or zero-length photo reports
          // ErrorCredentialHolderNotFound, and the names already fetched are not returned.
          if (photo == null || photo.Length == 0)
          {
            holderResult.ResultCode = CredentialHolderResultCode.ErrorCredentialHolderNotFound;
            return holderResult;
          }
        }

        holderResult.FirstName = holderInfo.FirstName;
        holderResult.LastName = holderInfo.LastName;
        holderResult.Photo = photo;
        holderResult.ResultCode = CredentialHolderResultCode.Successful;
      }
      catch (Exception e)
      {
        // Exceptions that ExceptionHandler.IsCritical flags propagate. Any other fault from either
        // call becomes ErrorDeviceUnavailable.
        if (ExceptionHandler.IsCritical(e))
        {
          throw;
        }

        Logger.Warn("Caught exception retrieving credential holder info and/or photo (acsServer: " + acsProxy.NetworkAddress + ")", e);
        holderResult.ResultCode = CredentialHolderResultCode.ErrorDeviceUnavailable;
      }

      return holderResult;
    }

    /// <summary>
    /// Declared async void so callers fire and forget; everything after the first await runs after
    /// the public method has returned.
    /// </summary>
    private async void ExecuteCommandAsynchronously(Guid acsServerId, IAcsCommand accessCommand)
    {
      // Null when the id is Guid.Empty, the server record is missing or the connection fails;
      // AcsProxyCache logs why a connect failed.
      ISubsystemProxy proxy = await this.proxyCache.GetProxyAsync(acsServerId);
      if (proxy == null)
      {
        Logger.ErrorFormat("Could not get ISubsystemProxy for AcsServer with ServerId {0}.", acsServerId);
        return;
      }

      try
      {
        IAcsCommandService service;
        // When the proxy offers no IAcsCommandService, the command is dropped without a log entry.
        if (proxy.ServiceProvider.TryGetService(out service))
        {
          await service.ExecuteAsync(accessCommand, default(System.Threading.CancellationToken));
        }
      }
      catch (Exception e)
      {
        if (ExceptionHandler.IsCritical(e))
        {
          throw;
        }

        // Only the server id is logged here, not the command or the exception.
        Logger.ErrorFormat("Caught exception while executing a command on AcsServer with ServerId {0}.", acsServerId);
      }
    }  
  }
}
