/*
 * Implements the element provider operations by forwarding each one to the remote repository
 * service over WCF. Every call goes through CallWcfService, which reads the current client from
 * the supplied WcfRepositoryServiceClient, so a failed call can drop the connection and retry once
 * on a newly created client. Keys, portions and versions are converted between the local types and
 * the service contract types. Reading and storing work in portions: a first call opens the
 * sequence, and next calls continue it until the last portion is flagged.
 */
using System;
using log4net;
using ObjectRepository.Elements;
using ObjectRepository.Storage;
using ObjectRepository.Types;
using Ixdalin.Vms.Shared.WebServices.Contracts.Repository;
using Ixdalin.Vms.Shared.Communication.Client;

namespace ObjectRepository.Vms.Wcf
{
    public class WcfElementProviderService: IElementProviderService
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WcfElementProviderService));

        #region Private members

        /// <summary>
        /// Supplied by the caller. Disposing this service, or a failed call, disposes the wrapper's
        /// current client but not the wrapper itself.
        /// </summary>
        private WcfRepositoryServiceClient repositoryService;

        /// <summary>
        /// Read anew on every call, so after DisposeClient the next access builds and checks a
        /// fresh client through the wrapper's Client getter.
        /// </summary>
        private IClient<IRepositoryService> WcfService { get { return repositoryService.Client; } }
        #endregion

        #region Constructor

        public WcfElementProviderService(WcfRepositoryServiceClient repositoryService)
        {
            if (repositoryService == null)
            {
                throw new ArgumentNullException("repositoryService");
            }
            this.repositoryService = repositoryService;
        }

        #endregion

        #region Implementation of ILockableElementProvider

        public bool TryLock()
        {
            return CallWcfService(service => service.TryLock());
        }

        public void Unlock()
        {
            CallWcfService(service => service.Unlock());
        }

        #endregion

        #region IElementProvider Members

        public ElementVersion LatestVersion
        {
            get
            {
                return (ElementVersion)CallWcfService(service => service.GetLatestVersion());
            }
        }

        public string Ident
        {
            get { return CallWcfService(service => service.GetIdent()); }
        }

        /// <summary>
        /// Each set key is copied field by field into a RepositoryKey. Owner and reference ids
        /// carry their type codes, and versions are cast to int. The reply supplies the transaction
        /// version, the per-key prefetched flags, and whether more portions follow through
        /// GetNextPortion.
        /// </summary>
        public byte[][] GetFirstPortion(ISetKey[] setKeys, out ElementVersion transactionVersion, out bool[] prefetched, out bool lastPortion)
        {
            var repositoryKeys = new RepositoryKey[setKeys.Length];
            for (int i = 0; i < setKeys.Length; i++)
            {
                repositoryKeys[i] = new RepositoryKey();
                repositoryKeys[i].SetType = setKeys[i].GetSetType();
                repositoryKeys[i].Style = (int)setKeys[i].Style;
                repositoryKeys[i].Option = (int)setKeys[i].Option;
                repositoryKeys[i].TypeCode = setKeys[i]._TypeCode;
                repositoryKeys[i].Owner = new RepositoryObjectId
                                              {
                                                  Id = setKeys[i]._Owner,
                                                  TypeCode = setKeys[i]._Owner.TypeCode
                                              };
                repositoryKeys[i].Ref = new RepositoryObjectId
                                            {
                                                Id = setKeys[i]._Ref,
                                                TypeCode = setKeys[i]._Ref.TypeCode
                                            };
                repositoryKeys[i].Element = setKeys[i]._Element;
                repositoryKeys[i].Version = (int)setKeys[i]._Version;
                repositoryKeys[i].History = setKeys[i]._History;
                repositoryKeys[i].DeltaStartVersion = (int)setKeys[i]._DeltaStartVersion;
                repositoryKeys[i].DeltaEndVersion = (int)setKeys[i]._DeltaEndVersion;
            }

            var repositoryPortion = CallWcfService(service => service.GetFirstPortion(repositoryKeys));

            lastPortion = repositoryPortion.LastPortion;
            prefetched = repositoryPortion.Prefetched;
            transactionVersion = (ElementVersion)repositoryPortion.TransactionVersion;
            return repositoryPortion.Portion;
        }

        /// <summary>
        /// Takes no keys: it continues the sequence opened by the preceding GetFirstPortion call.
        /// </summary>
        public byte[][] GetNextPortion(out bool lastPortion)
        {
            var repositoryPortion = CallWcfService(service => service.GetNextPortion());
            lastPortion = repositoryPortion.LastPortion;
            return repositoryPortion.Portion;
        }

        /// <summary>
        /// validateOnly is passed through to the service, and the returned int is cast back to
        /// ElementVersion.
        /// </summary>
        public ElementVersion StoreFirstPortion(byte[][] portion, bool lastPortion, bool validateOnly)
        {
            var repositoryPortion = new RepositoryPortion();
            repositoryPortion.Portion = portion;
            repositoryPortion.LastPortion = lastPortion;

            return (ElementVersion) CallWcfService(service => service.StoreFirstPortion(repositoryPortion, validateOnly));
        }

        public ElementVersion StoreNextPortion(byte[][] portion, bool lastPortion)
        {
            var repositoryPortion = new RepositoryPortion();
            repositoryPortion.Portion = portion;
            repositoryPortion.LastPortion = lastPortion;

            return (ElementVersion)CallWcfService(service => service.StoreNextPortion(repositoryPortion));
        }

        public void Invalidate()
        {
            CallWcfService(service => service.Invalidate());
        }

        public void CleanupHistory(ElementVersion version)
        {
            CallWcfService(service => service.CleanupHistory((int)version));
        }

        #endregion

        #region RestoreVersion

        public void RestoreVersion(ElementVersion version) {
            CallWcfService(service => service.RestoreVersion((int)version));
        }

        #endregion

        #region Error Handling

        /// <summary>
        /// Any exception, whether from the connection or from the operation, is logged with its
        /// message only. The client is then disposed and the call is repeated once on a new client.
        /// A second failure surfaces as a RepositoryException wrapping the retry's exception; the
        /// first exception is not kept.
        /// </summary>
        private TResult CallWcfService<TResult>(Func<IRepositoryService, TResult> call) {
            try
            {
                return WcfService.Session.CallOperation(call);
            } 
            catch (Exception e)
            {
                Logger.InfoFormat("RepositoryService call failed with exception {0}. Dispose old connection and retry.", e.Message);
                repositoryService.DisposeClient(); // Close connection and retry once.
                try
                {
                    return WcfService.Session.CallOperation(call);
                }
                catch (Exception retryException)
                {
                    throw new RepositoryException("cannot connect to RepositoryService", retryException);
                }
            }
        }

        /// <summary>
        /// Applies the same retry-once rule as the result-returning overload, for operations that
        /// return nothing.
        /// </summary>
        private void CallWcfService(Action<IRepositoryService> call)
        {
            try
            {
                WcfService.Session.CallOperation(call);
            }
            catch (Exception e)
            {
                Logger.InfoFormat("RepositoryService call failed with exception {0}. Dispose old connection and retry.", e.Message);
                // Close connection and retry once.
                repositoryService.DisposeClient();  
                try
                {
                    WcfService.Session.CallOperation(call);
                }
                catch (Exception retryException)
                {
                    throw new RepositoryException("cannot connect to RepositoryService", retryException);
                }
            }
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool Disposed { get; private set; }

        /// <summary>
        /// Disposed is set in finally, so the instance counts as disposed even if closing the
        /// client throws, and a repeated Dispose does nothing. When disposing is false, the client
        /// is left alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!Disposed)
            {
                try
                {
                    if (disposing)
                    {
                        repositoryService.DisposeClient();
                    }
                }
                finally
                {
                    Disposed = true;
                }
            }
        }

        #endregion
    }
}
