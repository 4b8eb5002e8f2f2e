/*
 * Exposes the element repository to remote clients, one service instance per client session, each
 * with its own element provider created from the host's element service. Every operation logs its
 * entry and forwards to that provider, converting between contract types and repository types
 * (ints to ElementVersion and back, contract keys to set keys). Reads are paged: GetFirstPortion
 * takes the keys and returns the first batch with the transaction version, and GetNextPortion,
 * which takes no keys, continues from the state the same session's provider holds. Writes follow
 * the same first/next pattern through StoreFirstPortion and StoreNextPortion.
 */
using System;
using System.ServiceModel;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Shared.WcfServiceHost;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.Repository;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using log4net;
using ObjectRepository.Elements;
using ObjectRepository.Storage;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;
using VersionInformation = Ixdalin.Vms.Shared.WebServices.Contracts.VersionInformation;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.RepositoryService
{
    /// <summary>
    /// One instance per session, with calls in a session handled one at a time, so the provider's
    /// paging state is never touched by two calls at once; messages are accepted whatever address
    /// they were sent to.
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.PerSession,
        ConcurrencyMode = ConcurrencyMode.Single,
        AddressFilterMode = AddressFilterMode.Any)]
    public class RepositoryServiceImpl : ServiceBaseImpl, IRepositoryService, IVersion
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RepositoryServiceImpl));
        private readonly IElementProviderService elementProviderService;

        /// <summary>
        /// Takes the session id from the authentication data of the call that creates the instance.
        /// </summary>
        public RepositoryServiceImpl() : this(WcfAuthenticationData.Current.SessionId)
        {
        }

        public RepositoryServiceImpl(string sessionId) :
            base(RepositoryServiceHost.SessionChannelRegistry, sessionId, true)
        {
            Logger.Debug("Entry");
            // Created once per instance, so the provider lives exactly as long as the session.
            elementProviderService = RepositoryServiceHost
                .ElementService
                .CreateElementProviderService();
        }


        public void CleanupHistory(int elementVersion)
        {
            Logger.Debug("Entry");
            elementProviderService.CleanupHistory((ElementVersion)elementVersion);
        }

        public RepositoryPortion GetFirstPortion(RepositoryKey[] keys)
        {
            if (keys == null)
            {
                throw new ArgumentNullException(nameof(keys));
            }

            Logger.Debug("Entry");
            // One set key per contract key, at the same index, so the result order matches the
            // request order.
            ISetKey[] setKeys = new ISetKey[keys.Length];
            for (int x = 0; x < keys.Length; x++)
            {
                SetKey sk = new SetKey();
                sk.Option = (SetOption)keys[x].Option;
                sk._TypeCode = keys[x].TypeCode;
                if (keys[x].Owner != null)
                {
                    // An owner whose Id is Guid.Empty is treated like a missing owner and leaves
                    // _Owner at its default.
                    if (keys[x].Owner.Id != default(Guid))
                    {
                        sk._Owner = new ObjectId(keys[x].Owner.Id, keys[x].Owner.TypeCode);
                    }
                }

                if (keys[x].Ref != null)
                {
                    if (keys[x].Ref.Id != default(Guid))
                    {
                        sk._Ref = new ObjectId(keys[x].Ref.Id, keys[x].Ref.TypeCode);
                    }
                }

                // Likewise, an Element of Guid.Empty leaves _Element unset rather than naming an
                // empty id.
                if (keys[x].Element != default(Guid))
                {
                    sk._Element = new ElementId(keys[x].Element);
                }

                // Version and delta bounds are cast straight from int with no range check.
                sk._Version = (ElementVersion)keys[x].Version;
                sk._History = keys[x].History;
                sk._DeltaStartVersion = (ElementVersion)keys[x].DeltaStartVersion;
                sk._DeltaEndVersion = (ElementVersion)keys[x].DeltaEndVersion;
                sk.Style = (SetStyle)keys[x].Style;
                setKeys[x] = sk;
            }

            ElementVersion version;
            // Besides the first batch, the provider reports the transaction version, per-entry
            // prefetch flags and whether this batch is already the last one.
            byte[][] portion = elementProviderService.GetFirstPortion(setKeys, out version, out bool[] prefetched, out bool isLast);

            RepositoryPortion repositoryPortion = new RepositoryPortion();
            repositoryPortion.Portion = portion;
            repositoryPortion.LastPortion = isLast;
            repositoryPortion.Prefetched = prefetched;
            repositoryPortion.TransactionVersion = (int)version;

            Logger.Debug("Exit");
            return repositoryPortion;
        }

        public RepositoryPortion GetNextPortion()
        {
            Logger.Debug("Entry");

            byte[][] portion = elementProviderService.GetNextPortion(out bool isLast);

            // Only Portion and LastPortion are filled; TransactionVersion and Prefetched stay at
            // their defaults after the first batch.
            RepositoryPortion repositoryPortion = new RepositoryPortion();
            repositoryPortion.Portion = portion;
            repositoryPortion.LastPortion = isLast;

            Logger.Debug("Exit");
            return repositoryPortion;
        }

        public string GetIdent()
        {
            Logger.Debug("Entry");
            return elementProviderService.Ident;
        }

        public int GetLatestVersion()
        {
            Logger.Debug("Entry");
            return (int)elementProviderService.LatestVersion;
        }

        public Version GetVersion()
        {
            Logger.Debug("Entry");
            // Comes from static version information, not from the provider, so it works even when
            // the repository itself is unavailable.
            return VersionInformation.ServiceVersions.RepositoryCurrentVersion;
        }

        public void Invalidate()
        {
            Logger.Debug("Entry");
            elementProviderService.Invalidate();
        }

        public void RestoreVersion(int elementVersion)
        {
            Logger.Debug("Entry");
            elementProviderService.RestoreVersion((ElementVersion)elementVersion);
        }

        public int StoreFirstPortion(RepositoryPortion nextPortion, bool validateOnly)
        {
            if (nextPortion == null)
            {
                throw new ArgumentNullException(nameof(nextPortion));
            }

            Logger.Debug("Entry");

            // With validateOnly set, the flag is simply passed through; the provider's result is
            // returned as an int.
            return (int)elementProviderService.StoreFirstPortion(nextPortion.Portion, nextPortion.LastPortion, validateOnly);
        }


        public int StoreNextPortion(RepositoryPortion nextPortion)
        {
            if (nextPortion == null)
            {
                throw new ArgumentNullException(nameof(nextPortion));
            }

            Logger.Debug("Entry");
            return (int)elementProviderService.StoreNextPortion(nextPortion.Portion, nextPortion.LastPortion);
        }

        public bool TryLock()
        {
            Logger.Debug("Entry");
            return elementProviderService.TryLock();
        }

        public void Unlock()
        {
            Logger.Debug("Entry");
            elementProviderService.Unlock();
        }
    }
}
