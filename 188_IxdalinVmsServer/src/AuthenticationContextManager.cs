/*
 * Keeps a registry of authenticated sessions, keyed by security context, and reports on it.
 * CreateAuthenticationContext stores a small hashtable holding the context, application type and
 * session mode; RemoveAuthenticationContext deletes it; the lookup and counting methods read the
 * same map. Every access to the map happens inside a lock on it. After each add or remove,
 * ClientCountString sorts the live entries into three per-application, per-mode count tables
 * (Genuine Channels, WCF, WCF DAS) and logs the totals plus a breakdown. GetClientCount applies
 * transport and mode rules to count sessions of one application type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ixdalin.Vms.Core;

using log4net;
namespace Ixdalin.Vms.Server
{
    internal class AuthenticationContextManager
    {
        protected ILog Logger = LogManager.GetLogger(typeof(AuthenticationContextManager));
        /// <summary>
        /// Keys are ordered with the default comparer, so every security context stored must be
        /// comparable with the others, as strings are; a null key is rejected by SortedDictionary.
        /// </summary>
        private readonly System.Collections.Generic.SortedDictionary<object, Hashtable> authContexts = new System.Collections.Generic.SortedDictionary<object, Hashtable>();

        /// <summary>
        /// Cached enum values in declared-value order; they fix both the shape of the count tables
        /// and the row and column order of the logged breakdown.
        /// </summary>
        private static readonly AuthApplicationType[] AuthTypes = System.Enum.GetValues(typeof(AuthApplicationType)).Cast<AuthApplicationType>().ToArray();
        private static readonly AuthenticatedSessionMode[] SessionModes = System.Enum.GetValues(typeof(AuthenticatedSessionMode)).Cast<AuthenticatedSessionMode>().ToArray();
        /// <summary>
        /// Short labels printed after each per-mode count in SessionCountsString; any mode not
        /// listed in the switch falls back to "s".
        /// </summary>
        private static readonly Dictionary<AuthenticatedSessionMode, string> SessModeStrings = SessionModes.ToDictionary(
                (AuthenticatedSessionMode authSessMode) => authSessMode,
                (AuthenticatedSessionMode authSessMode) =>
                {
                    switch (authSessMode)
                    {
                        case AuthenticatedSessionMode.Singlesite: return "s";
                        case AuthenticatedSessionMode.Multisite: return "m";
                        case AuthenticatedSessionMode.Remote: return "r";
                        case AuthenticatedSessionMode.MultisiteAndRemote: return "mr";
                        default: return "s";
                    }
                });

        /// <summary>
        /// Security context id of the in-process client, counted apart from remote sessions and
        /// left out of per-type lists and counts.
        /// </summary>
        private const string Local = "LOCAL";

        /// <summary>
        /// Builds the context table that the counting and lookup methods later read back by the
        /// keys "SecurityContext", "ApplicationType" and "AuthenticatedSessionMode". Because it
        /// assigns through the indexer, a second call with the same security context replaces the
        /// earlier entry instead of throwing.
        /// </summary>
        public Hashtable CreateAuthenticationContext(AuthApplicationType applicationType, AuthenticatedSessionMode authSessionMode, object securityContext)
        {
            var authContext = new Hashtable();
            authContext.Add("SecurityContext", securityContext);
            authContext.Add("ApplicationType", applicationType);
            authContext.Add("AuthenticatedSessionMode", authSessionMode);

            lock (authContexts)
            {
                authContexts[securityContext] = authContext;
            }

            // Logged after the lock is released; ClientCountString takes the same lock itself.
            Logger.Info(string.Format("Security context '{1}' created: {0} ", ClientCountString(), securityContext));

            return authContext;
        }

        /// <summary>
        /// Hands out a copy of the key collection taken under the lock, so enumerating it is not
        /// affected by another thread adding or removing a context.
        /// </summary>
        public IEnumerable SecurityContextKeys()
        {
            lock (authContexts)
            {
                return new List<object>(authContexts.Keys);
            }
        }

        /// <summary>
        /// A null context is ignored; unknown contexts are removed silently, with no log line.
        /// </summary>
        public void RemoveAuthenticationContext(object securityContext)
        {
            if (securityContext == null)
            {
                return;
            }

            lock (authContexts)
            {
                if (authContexts.Remove(securityContext))
                {
                    // ClientCountString locks authContexts again while this lock is still held,
                    // which works because Monitor locks are re-entrant for the same thread.
                    Logger.Info(string.Format("Security context '{1}' released: {0}", ClientCountString(), securityContext));
                }
            }
        }

        /// <summary>
        /// Returns null both for a null argument and for a context that was never created or has
        /// already been removed.
        /// </summary>
        public Hashtable GetAuthenticationContext(object securityContext)
        {
            if (securityContext == null)
            {
                return null;
            }

            Hashtable result;
            lock (authContexts)
            {
                authContexts.TryGetValue(securityContext, out result);
            }

            return result;
        }

        /// <summary>
        /// Builds the multi-line session summary used in the create and release log messages.
        /// Non-string ids and entries without an application type are skipped, and the LOCAL id
        /// only raises localClients.
        /// </summary>
        private string ClientCountString()
        {
            // Each table is filled with a zero for every application type and session mode first,
            // so the increments and lookups below never hit a missing key.
            IDictionary<AuthApplicationType, IDictionary<AuthenticatedSessionMode, int>> sessionTableGc = new Dictionary<AuthApplicationType, IDictionary<AuthenticatedSessionMode, int>>();
            IDictionary<AuthApplicationType, IDictionary<AuthenticatedSessionMode, int>> sessionTableWcf = new Dictionary<AuthApplicationType, IDictionary<AuthenticatedSessionMode, int>>();
            IDictionary<AuthApplicationType, IDictionary<AuthenticatedSessionMode, int>> sessionTableWcfDa = new Dictionary<AuthApplicationType, IDictionary<AuthenticatedSessionMode, int>>();
            int localClients = 0;
            foreach (AuthApplicationType authTypes in AuthTypes)
            {
                Dictionary<AuthenticatedSessionMode, int> sessionModesGcAdmin = new Dictionary<AuthenticatedSessionMode, int>();
                Dictionary<AuthenticatedSessionMode, int> sessionModesWcfAdmin = new Dictionary<AuthenticatedSessionMode, int>();
                Dictionary<AuthenticatedSessionMode, int> sessionModesWcfDaAdmin = new Dictionary<AuthenticatedSessionMode, int>();
                foreach (AuthenticatedSessionMode sessModes in SessionModes)
                {
                    sessionModesGcAdmin.Add(sessModes, 0);
                    sessionModesWcfAdmin.Add(sessModes, 0);
                    sessionModesWcfDaAdmin.Add(sessModes, 0);
                }
                sessionTableGc.Add(authTypes, sessionModesGcAdmin);
                sessionTableWcf.Add(authTypes, sessionModesWcfAdmin);
                sessionTableWcfDa.Add(authTypes, sessionModesWcfDaAdmin);
            }

            lock (authContexts)
            {
                foreach (Hashtable context in authContexts.Values)
                {
                    string id = context["SecurityContext"] as string;
                    if (id == null)
                    {
                        continue;
                    }
                    if (Local.Equals(id))
                    {
                        localClients++;
                        continue;
                    }
                    if (!context.Contains("ApplicationType"))
                    {
                        continue;
                    }

                    AuthApplicationType applicationType = (AuthApplicationType)context["ApplicationType"];
                    AuthenticatedSessionMode sessionMode = (AuthenticatedSessionMode)context["AuthenticatedSessionMode"];
                    bool isWcfSession = UserAuthenticationServiceBase.IsWcfSessionId(id);
                    bool isWcfDaSession = UserAuthenticationServiceBase.IsDaWcfSessionId(id);

                    // A DAS session is counted in the DAS table and then also in either the WCF or
                    // the Genuine Channels table. Example: an OperatorClient Multisite context
                    // with a DAS id adds one to sessionTableWcfDa[OperatorClient][Multisite]. It
                    // adds one to the WCF table too if IsWcfSessionId also accepts the id, and to
                    // the Genuine Channels table if not.
                    if (isWcfDaSession)
                    {
                        sessionTableWcfDa[applicationType][sessionMode]++;
                    }
                    if (isWcfSession)
                    {
                        sessionTableWcf[applicationType][sessionMode]++;
                    }
                    else
                    {
                        sessionTableGc[applicationType][sessionMode]++;
                    }
                }
            }

            return string.Format("{0}\n", TotalClientCounts(sessionTableGc, sessionTableWcf, sessionTableWcfDa, localClients)) +
                   string.Format("Sessions initiated through {0} (total / (s)ingle- / (m)ultisite / (r)emote access / (mr)multi+remote):\n", "Genuine Channels") +
                   SessionCountsString(sessionTableGc) +
                   string.Format("Sessions initiated through {0} (total / (s)ingle- / (m)ultisite / (r)emote access / (mr)multi+remote):\n", "WCF-Services (All)") +
                   SessionCountsString(sessionTableWcf) +
                   string.Format("Sessions initiated through {0} (total / (s)ingle- / (m)ultisite / (r)emote access / (mr)multi+remote):\n", "WCF-Services (DAS)") +
                   SessionCountsString(sessionTableWcfDa);
        }

        /// <summary>
        /// Each headline figure is the sum over all session modes, taken from one table only: OC
        /// from the DAS table, CC and KB from the Genuine Channels table, and SDK, ESS, Mobile,
        /// Viewer and Vrm from the WCF table. Sessions of these types that sit in any other table
        /// do not show here.
        /// </summary>
        private static string TotalClientCounts(IDictionary<AuthApplicationType, IDictionary<AuthenticatedSessionMode, int>> sessionTableGc, IDictionary<AuthApplicationType, IDictionary<AuthenticatedSessionMode, int>> sessionTableWcf, IDictionary<AuthApplicationType, IDictionary<AuthenticatedSessionMode, int>> sessionTableWcfDa, int localClients)
        {
            return string.Format("OC={0}, CC={1}, " +
                                 "SDK={2}, KB={3}, " +
                                 "ESS={4}, Mobile={5}, Viewer={6}, Vrm={7}, " +
                                 "Local={8}",
                                 sessionTableWcfDa[AuthApplicationType.OperatorClient].Sum((authTypeSessCnt) => authTypeSessCnt.Value),
                                 sessionTableGc[AuthApplicationType.ConfigClient].Sum((authTypeSessCnt) => authTypeSessCnt.Value),

                                 sessionTableWcf[AuthApplicationType.SDK].Sum((authTypeSessCnt) => authTypeSessCnt.Value),
                                 sessionTableGc[AuthApplicationType.KbConverterClient].Sum((authTypeSessCnt) => authTypeSessCnt.Value),

                                 sessionTableWcf[AuthApplicationType.EssClient].Sum((authTypeSessCnt) => authTypeSessCnt.Value),
                                 sessionTableWcf[AuthApplicationType.MobileClient].Sum((authTypeSessCnt) => authTypeSessCnt.Value),
                                 sessionTableWcf[AuthApplicationType.ViewerClient].Sum((authTypeSessCnt) => authTypeSessCnt.Value),
                                 sessionTableWcf[AuthApplicationType.VrmClient].Sum((authTypeSessCnt) => authTypeSessCnt.Value),
                                 localClients);
        }

        /// <summary>
        /// Writes one tab-separated row per application type that has at least one session: the
        /// type name, its total, then each mode's count followed by its label in brackets, in enum
        /// order. For example, 1 single-site and 2 multisite sessions give a total of 3, then 1(s),
        /// 2(m) and zeros for the other modes. Types with no sessions are left out.
        /// </summary>
        private static string SessionCountsString(IDictionary<AuthApplicationType, IDictionary<AuthenticatedSessionMode, int>> sessionTable)
        {
            string resultString = "";
            foreach (AuthApplicationType authTypes in AuthTypes)
            {
                IDictionary<AuthenticatedSessionMode, int> authTypeSessions = sessionTable[authTypes];
                int authTypeSessCount = authTypeSessions.Sum((authTypeSessCnt) => authTypeSessCnt.Value);
                if (authTypeSessCount <= 0)
                {
                    continue;
                }
                resultString += $"\t{authTypes}:\t{authTypeSessCount}";
                foreach (AuthenticatedSessionMode sessModes in SessionModes)
                {
                    int sessTypeSessCount = authTypeSessions[sessModes];
                    resultString += $"\t{sessTypeSessCount}({SessModeStrings[sessModes]})";
                }
                resultString += "\n";
            }
            // When every type totals zero, a single placeholder line is returned so the log block
            // is never empty.
            if (string.IsNullOrEmpty(resultString))
            {
                resultString = "\t<no sessions>\n";
            }
            return resultString;
        }

        /// <summary>
        /// Returns a fresh list taken under the lock, so callers can enumerate it freely.
        /// Non-string and LOCAL contexts are never included.
        /// </summary>
        public List<string> GetSecurityContexts(AuthApplicationType applicationType)
        {
            List<string> securityContexts = new List<string>();
            lock (authContexts)
            {
                foreach (Hashtable context in authContexts.Values)
                {
                    string currentCtxt = context["SecurityContext"] as string;
                    if (currentCtxt == null || Local.Equals(currentCtxt))
                    {
                        continue;
                    }

                    if (context.Contains("ApplicationType"))
                    {
                        object ctxtAuthType = context["ApplicationType"];
                        // The stored boxed enum and the boxed argument compare equal by type and
                        // value, so the comparison matches on the enum value, not on the
                        // reference.
                        if (ctxtAuthType.Equals(applicationType))
                        {
                            securityContexts.Add(currentCtxt);
                        }
                    }
                }
            }
            return securityContexts;
        }

        /// <summary>
        /// Lazy iterator: each type's lookup runs only when enumeration reaches it and takes its
        /// own lock, so the overall result is not one consistent snapshot. Results are grouped in
        /// the order of applicationTypes, and a repeated type yields its contexts again.
        /// </summary>
        public IEnumerable<string> GetSecurityContexts(AuthApplicationType[] applicationTypes)
        {
            foreach (AuthApplicationType type in applicationTypes)
            {
                foreach (string securityContext in GetSecurityContexts(type))
                {
                    yield return securityContext;
                }
            }
        }

        /// <summary>
        /// The licensed count is the OperatorClient count with GetClientCount's rules: only DAS WCF
        /// sessions, and not in Remote mode.
        /// </summary>
        public int CountLicensedClientSessions()
        {
            return GetClientCount(AuthApplicationType.OperatorClient);
        }

        public int GetClientCount(AuthApplicationType applicationType)
        {
            lock (authContexts)
            {
                int sessionCount = 0;
                foreach (Hashtable context in authContexts.Values)
                {
                    string id = context["SecurityContext"] as string;
                    if (id == Local)
                    {
                        continue;
                    }

                    // Transport filter: OperatorClient sessions count only with a DAS WCF id,
                    // while every other type counts only when the id is not a WCF id.
                    if (applicationType == AuthApplicationType.OperatorClient)
                    {
                        // Operator Client is only allowed to connect through WCF - all other clients only with GC
                        if (!UserAuthenticationServiceBase.IsDaWcfSessionId(id))
                        {
                            continue;
                        }
                    }
                    else if (UserAuthenticationServiceBase.IsWcfSessionId(id))
                    {
                        continue;
                    }

                    // Remote-mode sessions are never counted, whatever their type.
                    if (context.Contains("ApplicationType") &&
                        context["ApplicationType"].Equals(applicationType) &&
                        AuthenticatedSessionMode.Remote != (AuthenticatedSessionMode)context["AuthenticatedSessionMode"])
                    {
                        ++sessionCount;
                    }
                }
                return sessionCount;
            }
        }
    }
}
