/*
 * Assigns each server number a GUID that stays the same across runs when the
 * "EnableServerDuplication" setting is on, and otherwise returns Guid.Empty. The constructor loads
 * earlier assignments from a Unicode text file of "number#guid" lines in the given folder.
 * GetServerId returns a known GUID, or makes a new one, stores it and appends it to that file, all
 * under one lock.
 */
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    public class ServerIdProvider : IServerIdProvider
    {
        private const string FileName = "ServerIds.dat";
        private const char Separator = '#';
        private readonly string filePath;
        private readonly bool isServerDuplicationOn;
        private readonly Dictionary<int, Guid> availableIds = new Dictionary<int, Guid>();

        public ServerIdProvider(string mainServerFolder)
        {
            isServerDuplicationOn = ConfigReader.GetBool("EnableServerDuplication", false);
            // When duplication is off, filePath stays null and the dictionary stays empty;
            // GetServerId returns before using either.
            if (!isServerDuplicationOn)
            {
                return;
            }

            if (!Directory.Exists(mainServerFolder))
            {
                throw new DirectoryNotFoundException("The directory " + mainServerFolder + " doesn't exist");
            }

            filePath = Path.Combine(mainServerFolder, FileName);
            if (File.Exists(filePath))
            {
                var fileLines = File.ReadLines(filePath, Encoding.Unicode);
                lock (availableIds)
                {
                    fileLines.ToList().ForEach(x =>
                    {
                        // A line such as "3#<guid>" splits into "3" and the GUID; a line without
                        // both parts throws from the constructor, and a repeated number keeps its
                        // last GUID.
                        var splitedData = x.Trim().Split(Separator);
                        availableIds[int.Parse(splitedData[0])] = Guid.Parse(splitedData[1]);
                    });
                }
            }
        }

        public Guid GetServerId(ICentralServerProxyInfo serverProxy)
        {
            ArgumentGuard.VerifyNullObject(serverProxy,
                nameof(serverProxy));

            if (isServerDuplicationOn == false || serverProxy.ServerNumber == null)
            {
                return Guid.Empty;
            }

            lock (availableIds)
            {
                var serverNumber = serverProxy.ServerNumber.Value;
                if (availableIds.TryGetValue(serverNumber, out var serverId))
                {
                    return serverId;
                }

                // Creating, storing and appending inside the lock keeps concurrent calls for one
                // number from getting different GUIDs.
                serverId = Guid.NewGuid();
                availableIds.Add(serverNumber, serverId);
                File.AppendAllLines(filePath,
                        new[] { string.Format("{0}{1}{2}", serverNumber, Separator, serverId) }, Encoding.Unicode);

                return serverId;
            }
        }
    }
}
