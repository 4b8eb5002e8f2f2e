// Stand-in for the intrusion panel library's panel connection: instead of the panel's network protocol it reads the
// panel's description file (<host>_<port>.panel; lines "Password=", "PanelType=", "RpsVersion=",
// "AutomationVersion=", "Keypads=<point number> ...", "Area <n>=<name>", "Point <area> <n>=<name>",
// "Output <n>=<name>", "Door <n>=<name>"; a door without a name refuses its text) and answers the commands from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixdalin.Vms.Backend.CentralServer.IntrusionPanelLibrary.DataTypes;

namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanelLibrary
{
    public enum CommandType
    {
        WhatAreYou,
        RequestPanelCapacities,
        RequestConfiguredAreas,
        RequestAreaText,
        RequestPointsInArea,
        RequestPointText,
        RequestConfiguredOutputs,
        RequestOutputText,
        RequestConfiguredDoors,
        RequestDoorText
    }

    public enum ErrorCode
    {
        None,
        AccessResponse,
        CommandNotSupported
    }

    public class PanelConnectionException : Exception
    {
        public PanelConnectionException(string message, bool isAuthenticationFailed) : base(message)
        {
            IsAuthenticationFailed = isAuthenticationFailed;
        }

        public bool IsAuthenticationFailed { get; }
    }

    public class PanelResponseException : Exception
    {
        public PanelResponseException(ErrorCode errorCode, byte code)
            : base("Panel refused the command: " + errorCode)
        {
            ErrorCode = errorCode;
            Code = code;
        }

        public ErrorCode ErrorCode { get; }

        public byte Code { get; }
    }

    public class Panel
    {
        /// <summary>Each reply of the format-2 output text carries at most this many outputs.</summary>
        private const int OutputsPerReply = 4;
        private Dictionary<string, string> lines;

        public Panel(string host, int port, string password)
        {
            Host = host;
            Port = port;
            Password = password;
        }

        public string Host { get; }

        public int Port { get; }

        public string Password { get; }

        public IList<int> KeypadPointNumbers { get; private set; } = new List<int>();

        public static string StandInDirectory =>
            Environment.GetEnvironmentVariable("INTRUSION_PANEL_STANDIN_DIR")
            ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IntrusionPanels");

        public void Connect()
        {
            string file = Path.Combine(StandInDirectory, Host + "_" + Port + ".panel");
            if (!File.Exists(file))
            {
                throw new PanelConnectionException("No panel answers at " + Host + ":" + Port + ".", false);
            }
            var read = File.ReadAllLines(file).Where(l => l.Contains("="))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());
            if (Value(read, "Password") != (Password ?? ""))
            {
                throw new PanelConnectionException("Panel " + Host + ":" + Port + " refused the password.", true);
            }
            KeypadPointNumbers = Value(read, "Keypads").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
            lines = read;
        }

        public void Disconnect()
        {
            lines = null;
        }

        public TResponse Execute<TResponse>(CommandType commandType)
        {
            return Execute<TResponse, object>(commandType, null);
        }

        public TResponse Execute<TResponse, TCommand>(CommandType commandType, TCommand command)
        {
            if (lines == null)
            {
                throw new PanelConnectionException("Panel " + Host + ":" + Port + " is not connected.", false);
            }
            object response = Answer(commandType, command);
            if (!(response is TResponse))
            {
                throw new PanelResponseException(ErrorCode.CommandNotSupported, 0);
            }
            return (TResponse)response;
        }

        private object Answer(CommandType commandType, object command)
        {
            switch (commandType)
            {
                case CommandType.WhatAreYou:
                    return new WhatAreYouResponse { PanelType = Value(lines, "PanelType"), RpsVersion = Value(lines, "RpsVersion"), AutomationVersion = Value(lines, "AutomationVersion") };
                case CommandType.RequestPanelCapacities:
                    return new RequestPanelCapacitiesResponse { NumberOfKeypads = (byte)KeypadPointNumbers.Count };
                case CommandType.RequestConfiguredAreas:
                    return new RequestConfiguredAreasResponse { AreaMask = Mask(Numbered("Area")) };
                case CommandType.RequestAreaText:
                    var area = (RequestAreaTextCommand)command;
                    return new RequestAreaTextResponse { Items = { new TextItem { Name = Value(lines, "Area " + area.Area) } } };
                case CommandType.RequestPointsInArea:
                    var inArea = (RequestPointsInAreaCommand)command;
                    return new RequestPointsInAreaResponse { PointsMask = Mask(Numbered("Point " + inArea.Area)) };
                case CommandType.RequestPointText:
                    var point = (RequestPointTextCommand)command;
                    string pointKey = lines.Keys.FirstOrDefault(k => k.StartsWith("Point ") && k.EndsWith(" " + point.Point));
                    return new RequestSinglePointTextResponse { Name = pointKey == null ? "" : lines[pointKey] };
                case CommandType.RequestConfiguredOutputs:
                    return new RequestConfiguredOutputsResponse { AreaMask = Mask(Numbered("Output")) };
                case CommandType.RequestOutputText:
                    var output = (RequestOutputTextCommand)command;
                    if (output.Option == 0)
                    {
                        return new RequestOutputTextResponse { Items = { new TextItem { Name = Value(lines, "Output " + output.Output) } } };
                    }
                    var reply = new RequestOutputTextFormat2Response();
                    foreach (int number in Numbered("Output").Where(n => n > output.Output).OrderBy(n => n).Take(OutputsPerReply))
                    {
                        reply.Items.Add(new OutputTextItem { Output = (ushort)number, Name = Value(lines, "Output " + number) });
                    }
                    return reply;
                case CommandType.RequestConfiguredDoors:
                    return new RequestConfiguredDoorsResponse { DoorMask = Mask(Numbered("Door")) };
                case CommandType.RequestDoorText:
                    string door = Value(lines, "Door " + ((RequestDoorTextCommand)command).Door);
                    if (door.Length == 0)
                    {
                        throw new PanelResponseException(ErrorCode.AccessResponse, 1);
                    }
                    return new RequestDoorTextResponse { Name = door };
                default:
                    throw new PanelResponseException(ErrorCode.CommandNotSupported, 0);
            }
        }

        /// <summary>The numbers n of the lines "prefix n".</summary>
        private IEnumerable<int> Numbered(string prefix)
        {
            return lines.Keys.Where(k => k.StartsWith(prefix + " ") && k.Substring(prefix.Length + 1).All(char.IsDigit))
                .Select(k => int.Parse(k.Substring(prefix.Length + 1)));
        }

        private static BitMask Mask(IEnumerable<int> numbers)
        {
            return new BitMask(numbers.Select(n => n - 1));
        }

        private static string Value(Dictionary<string, string> read, string key)
        {
            return read.TryGetValue(key, out string value) ? value : "";
        }
    }
}
