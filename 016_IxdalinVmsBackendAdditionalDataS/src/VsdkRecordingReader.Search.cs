/*
 * Searches a recorder's media database in two sessions. First it runs a track search for the
 * camera. Once that reports 100, it runs an additional data search over the found tracks' ids,
 * from startTimeInUtc to endTimeInUtc. Each new session is stored in searchSession before it
 * starts. Both progress handlers drop callbacks from any session other than the stored one, so a
 * late event of the track search cannot finish the data search. The track list is read only under
 * the syncVsdk lock.
 */
extern alias VsdkNew;

using System.Linq;
using VsdkNew::Ixdalin.VideoSDK.MediaDatabase;

namespace Ixdalin.Vms.Backend.AdditionalData.SearchAdapter
{
    /// <summary>
    /// The searches of <see cref="VsdkRecordingReader"/> (the half its callers name and the first commit does not
    /// hold): first the recorder's tracks of the camera, then the additional data on them in the time span.
    /// </summary>
    internal partial class VsdkRecordingReader
    {
        private bool StartTrackSearch()
        {
            var mediaDatabase = this.deviceProxy.MediaDatabase;
            // Without a media database no session is created, and false tells the caller that no
            // search was started.
            if (mediaDatabase == null)
            {
                return false;
            }

            var session = new SearchSession(mediaDatabase);
            session.TrackAvailable += this.TrackAvailable;
            session.Progress += this.TrackSearchProgress;
            // Stored before starting, so that progress callbacks of this session pass the identity
            // check in TrackSearchProgress.
            this.searchSession = session;
            session.StartTrackSearch();
            return true;
        }

        private void TrackSearchProgress(int progress, SearchSession pSearchSession)
        {
            // Only the final report of the current track search moves on; a progress of 100 is
            // taken as done.
            if (progress != 100 || pSearchSession != this.searchSession)
            {
                return;
            }

            bool found;
            lock (this.syncVsdk)
            {
                found = this.tracks.Count != 0;
            }

            if (!found)
            {
                Logger.WarnFormat("No track of camera {0} [{1}] on recorder '{2}'", this.cameraNetworkAddress ?? "<null>", this.cameraNumber, this.recorderIpAddress ?? "<null>");
                // With no track there is nothing to search, so the search ends here and passes
                // true; the finished data search passes false instead.
                this.RaiseFinishedEvent(true, this.userParam);
                return;
            }

            this.StartAdditionalDataSearch();
        }

        private void StartAdditionalDataSearch()
        {
            int[] trackIds;
            lock (this.syncVsdk)
            {
                trackIds = this.tracks.Select(t => t.TrackID).ToArray();
            }

            // Replacing searchSession here makes any further callbacks of the track search fail
            // the identity checks.
            var session = new SearchSession(this.deviceProxy.MediaDatabase);
            session.DataResultAvailable += this.DataResultAvailable;
            session.Progress += this.DataSearchProgress;
            this.searchSession = session;
            session.StartDataSearch(trackIds, this.startTimeInUtc, this.endTimeInUtc);
        }

        private void DataSearchProgress(int progress, SearchSession pSearchSession)
        {
            if (pSearchSession != this.searchSession)
            {
                return;
            }

            // The integer percent becomes a fraction, so 40 gives 0.4; dividing by 100.0 keeps the
            // result from truncating to 0.
            this.RaiseProgressEvent(progress / 100.0, this.userParam);
            if (progress == 100)
            {
                // The final progress report of 1.0 is raised before the finished event.
                this.RaiseFinishedEvent(false, this.userParam);
            }
        }
    }
}
