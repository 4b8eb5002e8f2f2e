/*
 * Loads the data for one face-recognition alarm in the background and exposes it as observable
 * properties. The constructor starts a single unawaited task. That task fetches the alarm data,
 * then the matched subject's details, group and reference image, then the alarm's snapshot images.
 * Subject details, the reference image and the snapshots are set through DispatchToUiThread.
 * CreateBitmapImage turns raw image bytes into bitmaps and yields null when they cannot be
 * decoded. A fault in the task is only logged, and properties set before it keep their values.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ixdalin.Frontend.Framework.Wpf;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport.SubjectManagement;
using Ixdalin.Vms.Frontend.OpClient.Wcf.FaceRecognition;
using Ixdalin.Frontend.Framework.Common;
using Ixdalin.Frontend.Framework.Support;
using Ixdalin.HostApplication.Gui;
using Ixdalin.Frontend.Framework.Wpf.Utilities;

// ReSharper disable once CheckNamespace
namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace.DataPanels
{
    public class FaceRecognitionViewModel : ViewModel
    {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(FaceRecognitionViewModel));

        public ObservableProperty<string> Name { get; } = new ObservableProperty<string>();
        public ObservableProperty<double> Score { get; } = new ObservableProperty<double>();
        public ObservableProperty<string> Comment { get; } = new ObservableProperty<string>();
        public ObservableProperty<SubjectGroupViewModel> Group { get; } = new ObservableProperty<SubjectGroupViewModel>();
        public ObservableProperty<ImageSource> ReferenceImage { get; } = new ObservableProperty<ImageSource>();
        public ObservableRangeCollection<ImageSource> SnapshotImages { get; } = new ObservableRangeCollection<ImageSource>();

        /// <summary>
        /// Builds an instance with every property left at its default and no data loaded.
        /// </summary>
        public FaceRecognitionViewModel()
        { }

        public FaceRecognitionViewModel(InstanceId alarmId, IFaceRecognitionClient faceRecognitionClient, ISubjectInfoProvider subjectInfoProvider)
        {
            Ixdalin.Infrastructure.ArgumentGuard.ArgumentGuard.VerifyNullObject(faceRecognitionClient, nameof(faceRecognitionClient));
            Ixdalin.Infrastructure.ArgumentGuard.ArgumentGuard.VerifyNullObject(subjectInfoProvider, nameof(subjectInfoProvider));

            // The task is not awaited, so the constructor returns at once and the properties fill
            // in as each fetch completes.
            Task.Run(
                async () =>
                {
                    FaceRecognitionAlarmData alarmData = faceRecognitionClient.GetAlarmData(alarmId);
                    // With no alarm data, only the no-data comment is set. Nothing else is
                    // fetched, including the snapshots.
                    if (alarmData == null)
                    {
                        Comment.Value = Ixdalin.Vms.Frontend.OpClient.UiStrings.CameoSpace.FaceRecognitionNoData;
                        return;
                    }

                    // Score and the no-data Comment are set directly on the task's thread, not
                    // through DispatchToUiThread.
                    Score.Value = alarmData.Confidence;

                    var subjectData = await faceRecognitionClient.GetSubjectDataAsync(alarmData.SubjectId);
                    if (subjectData != null)
                    {
                        DispatchToUiThread(
                            () =>
                            {
                                Name.Value = subjectData.Name;
                                Comment.Value = subjectData.Comment;

                                Ixdalin.Frontend.Shared.FaceRecognition.SubjectManagement.SubjectGroupModel subjectGroup;
                                // An empty GroupId selects the default group of the alarm's
                                // server. Any other id is paired with the alarm's ServerId to look
                                // up the group.
                                if (subjectData.GroupId != Guid.Empty)
                                {
                                    subjectGroup = subjectInfoProvider.GetSubjectGroup(new InstanceId(subjectData.GroupId, alarmId.ServerId));
                                }
                                else
                                {
                                    subjectGroup = subjectInfoProvider.GetDefaultSubjectGroup(alarmId.ServerId);
                                }
                                // If neither lookup finds a group, Group keeps its previous value.
                                if (subjectGroup != null)
                                {
                                    Group.Value = new SubjectGroupViewModel(subjectGroup.Name, subjectGroup.Color);
                                }
                            });

                        byte[] subjectImageData;
                        // A named default image is fetched directly. Otherwise every subject image
                        // is fetched and the first one is used, and a null result becomes an empty
                        // array, so FirstOrDefault gives null.
                        if (!string.IsNullOrEmpty(subjectData.DefaultImageId))
                        {
                            subjectImageData = await faceRecognitionClient.GetSubjectImageAsync(alarmData.SubjectId, subjectData.DefaultImageId);
                        }
                        else
                        {
                            // ReSharper disable once ConstantNullCoalescingCondition
                            byte[][] subjectImages = await faceRecognitionClient.GetSubjectImagesAsync(alarmData.SubjectId) ?? new byte[0][];
                            subjectImageData = subjectImages.FirstOrDefault();
                        }

                        // ReferenceImage is assigned even when no image bytes were found or
                        // decoding failed, which leaves it null.
                        DispatchToUiThread(() => ReferenceImage.Value = CreateBitmapImage(subjectImageData));
                    }

                    // Snapshots are fetched whether or not subject data was found.
                    byte[][] images = await faceRecognitionClient.GetSnapshotImagesAsync(alarmId);
                    // Null byte arrays are skipped. Arrays that fail to decode still pass through
                    // CreateBitmapImage, which adds them as null entries.
                    DispatchToUiThread(() => SnapshotImages.AddRange(images?.Where(x => x != null).Select(CreateBitmapImage)));
                })
            .ContinueWith(
                t =>
                {
                    // Runs only when the task faults. An exception in any step stops the steps
                    // after it.
                    Logger.Error($"Retrieve of face recognition data failed:", t.Exception);
                },
            TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Returns null for null input, or when ImageUtils throws ImageUtilsException, logging a
        /// warning in that case. Other exception types are not caught here.
        /// </summary>
        private static BitmapImage CreateBitmapImage(byte[] data)
        {
            try
            {
                return data != null ? ImageUtils.CreateBitmapImage(data) : null;
            }
            catch (ImageUtilsException e)
            {
                Logger.WarnFormat("Exception occurred while converting byte array to BitmapImage: {0}", e);
                return null;
            }
        }
    }

    /// <summary>
    /// Immutable name and colour of a subject group, built from the group found for the matched
    /// subject.
    /// </summary>
    public class SubjectGroupViewModel
    {
        public SubjectGroupViewModel(string name, Color color)
        {
            Name = name;
            Color = color;
        }

        public string Name { get; }
        public Color Color { get; }
    }
}
