// Stand-in for the video SDK's GCALib interfaces (media database, media sessions, timelines, search results, camera
// control, zoom and VCA configuration). Only the members the callers use.
using System;

namespace Ixdalin.VideoSDK.GCALib
{
    public enum ConnectResultEnum
    {
        Unknown = 0,
        /// <summary>Connected; the SDK generations name it creConnected, CRE_SUCCESS and CONNECTED.</summary>
        creConnected = 1,
        CRE_SUCCESS = creConnected,
        CONNECTED = creConnected,
        FULLAUTHENTICATION,
        UNAUTHENTICATED,
        CRE_SUCCESS_WITH_PASSWORD_DEPRECATION_WARNING,
        CONNECTION_TIMEOUT,
        INCOMPATIBLE_DEVICE,
        INVALID_IP_OR_HOSTNAME_GIVEN,
        GENERAL_FAILURE,
        CREDENTIALS_INVALID,
        CONNECTION_REJECTED,
        CONNECTION_USED,
        PASSWORD_NOT_SET,
    }

    public interface IMediaSession
    {
        object GetVideoStream();
        object GetAudioStream();
    }

    public interface IMediaDatabase
    {
    }

    public interface ISearchResult
    {
        int TrackID { get; }
        string Text { get; }
        Time64 StartTime { get; }
    }

    public interface ISearchResult2 : ISearchResult
    {
        byte[] Data { get; }
        int DataSize { get; }
    }

    public interface ITimeline
    {
        int ColCount { get; }
        int RowCount { get; }
        /// <summary>Copies the row bits (rows of ColCount cells, RowCount bits per cell) to the given address.</summary>
        void GetRawData(int buffer, int size);
        MediaDatabase.TimelineRowInfo get_TimelineInfo(int row);
    }

    public interface ITimeline2 : ITimeline
    {
        byte[] GetRawData2();
    }

    public interface ICameraController
    {
    }

    public interface IZoomView
    {
        /// <summary>Centre of the zoom window (fractions 0..1 of the picture) and zoom factor.</summary>
        void Set(double x, double y, double factor);
    }

    public interface IVcaConfig
    {
        void SetOption(string name, string value);
    }

    /// <summary>A point in time of the SDK.</summary>
    public class Time64
    {
        public Time64(DateTime utc)
        {
            UTC = DateTime.SpecifyKind(utc, DateTimeKind.Utc);
        }

        public DateTime UTC { get; }
    }
}
