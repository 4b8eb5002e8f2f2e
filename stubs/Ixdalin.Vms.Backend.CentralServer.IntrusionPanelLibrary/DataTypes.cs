// Stand-in for the intrusion panel library's command and response types: the fields 018's scan reads and writes.
using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanelLibrary.DataTypes
{
    public enum Language
    {
        Alarm
    }

    /// <summary>A panel bit mask: bit n (zero-based) stands for entity n + 1.</summary>
    public class BitMask
    {
        private readonly int[] bits;

        public BitMask(IEnumerable<int> bits)
        {
            this.bits = bits.OrderBy(b => b).ToArray();
        }

        public IEnumerable<int> GetBits()
        {
            return bits;
        }
    }

    public class TextItem
    {
        public string Name { get; set; }
    }

    public class OutputTextItem : TextItem
    {
        public ushort Output { get; set; }
    }

    public class WhatAreYouResponse
    {
        public string PanelType { get; set; }
        public string RpsVersion { get; set; }
        public string AutomationVersion { get; set; }
    }

    public class RequestPanelCapacitiesResponse
    {
        public byte NumberOfKeypads { get; set; }
    }

    public class RequestConfiguredAreasResponse
    {
        public BitMask AreaMask { get; set; }
    }

    public class RequestAreaTextCommand
    {
        public ushort Area { get; set; }
        public Language Language { get; set; }
        public byte Option { get; set; }
    }

    public class RequestAreaTextResponse
    {
        public List<TextItem> Items { get; } = new List<TextItem>();
    }

    public class RequestPointsInAreaCommand
    {
        public ushort Area { get; set; }
    }

    public class RequestPointsInAreaResponse
    {
        public BitMask PointsMask { get; set; }
    }

    public class RequestPointTextCommand
    {
        public ushort Point { get; set; }
        public Language Language { get; set; }
        public byte Option { get; set; }
    }

    public class RequestSinglePointTextResponse
    {
        public string Name { get; set; }
    }

    public class RequestConfiguredOutputsResponse
    {
        public BitMask AreaMask { get; set; }
    }

    public class RequestOutputTextCommand
    {
        public ushort Output { get; set; }
        public Language Language { get; set; }
        public byte Option { get; set; }
    }

    public class RequestOutputTextResponse
    {
        public List<TextItem> Items { get; } = new List<TextItem>();
    }

    public class RequestOutputTextFormat2Response
    {
        public List<OutputTextItem> Items { get; } = new List<OutputTextItem>();
    }

    public class RequestConfiguredDoorsResponse
    {
        public BitMask DoorMask { get; set; }
    }

    public class RequestDoorTextCommand
    {
        public byte Door { get; set; }
        public Language Language { get; set; }
    }

    public class RequestDoorTextResponse
    {
        public string Name { get; set; }
    }
}
