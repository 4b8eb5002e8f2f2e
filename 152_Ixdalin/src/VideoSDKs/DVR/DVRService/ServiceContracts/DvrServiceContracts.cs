/*
 * Declares the WCF service contracts a client uses to talk to the DVR service: a session-based DVR
 * contract for login, live-stream subscription, event retrieval and database info, the
 * notification-settings contract it inherits, a relay contract, and a session-based PTZ contract.
 * Each operation in the async interfaces follows the Begin/End asynchronous pattern, so a caller
 * starts a call with BeginX and must hand the returned IAsyncResult to the matching EndX to get
 * the result or the fault. Declared fault contracts let the service report wrong credentials,
 * unknown sub-device ids and denied access as typed faults.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Ixdalin.VideoSDKs.DVR.DVRService.DataContracts;

namespace Ixdalin.VideoSDKs.DVR.DVRService.ServiceContracts
{
    /// <summary>
    /// WCF rejects any binding for this contract that cannot guarantee ordered delivery, and
    /// SessionMode.Required further demands a sessionful binding.
    /// </summary>
    [DeliveryRequirements(RequireOrderedDelivery = true)]
    [ServiceContract(Name = "IDVR", SessionMode = SessionMode.Required, Namespace = "Ixdalin.VideoSDKs.DVR.DVRService.ServiceContracts.IDVR")]
    public interface IAsyncDVR : IAsyncNotificationProvider
    {
        /// <summary>
        /// Logs in with the given credentials; rejected credentials come back as a
        /// WrongUserCredentialsException fault when EndInitialize is called.
        /// </summary>
        [OperationContract(AsyncPattern = true, IsInitiating = true)]
        [FaultContractAttribute(typeof(WrongUserCredentialsException))]
        IAsyncResult BeginInitialize(UserCredentials userCredentials, AsyncCallback asyncCallback, object asyncState);
        /// <summary>
        /// Returns the DVR description that the login produces.
        /// </summary>
        DVRInfo EndInitialize(IAsyncResult asyncResult);

        /// <summary>
        /// A request naming an unknown sub-device or one the user may not view is reported through
        /// these faults.
        /// </summary>
        [FaultContractAttribute(typeof(InvalidSubDeviceIdException))]
        [FaultContractAttribute(typeof(AccessDeniedException))]
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSubscribeLiveStreams(LiveStreamRequest[] requests, AsyncCallback asyncCallback, object asyncState);
        void EndSubscribeLiveStreams(IAsyncResult asyncResult);

        /// <summary>
        /// Takes no arguments besides the callback and state, so the service decides which events
        /// the caller receives.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetEvents(AsyncCallback asyncCallback, object asyncState);
        DVREvents EndGetEvents(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetDatabaseInfo(AsyncCallback asyncCallback, object asyncState);
        DatabaseInfo EndGetDatabaseInfo(IAsyncResult asyncResult);
    }

    /// <summary>
    /// No SessionMode is set, so the WCF default applies and the contract works with or without a
    /// session.
    /// </summary>
    [ServiceContract(Name = "INotificationProvider", Namespace = "Ixdalin.VideoSDKs.DVR.DVRService.ServiceContracts.INotificationProvider")]
    public interface IAsyncNotificationProvider
    {
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetSettings(AsyncCallback asyncCallback, object asyncState);
        NotificationSettings EndGetSettings(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetSettings(NotificationSettings notificationSettings, AsyncCallback asyncCallback, object asyncState);
        void EndSetSettings(IAsyncResult asyncResult);
    }

    /// <summary>
    /// Unlike the other contracts this one is synchronous, and each call carries the credentials
    /// and relay id itself instead of relying on an earlier Initialize.
    /// </summary>
    [DeliveryRequirements(RequireOrderedDelivery = true)]
    [ServiceContract(Namespace = "Ixdalin.VideoSDKs.DVR.DVRService.ServiceContracts.IRelayDevice")]
    public interface IRelayService
    {
        [OperationContract(IsInitiating = true)]
        [FaultContractAttribute(typeof(WrongUserCredentialsException))]
        [FaultContractAttribute(typeof(InvalidSubDeviceIdException))]
        [FaultContractAttribute(typeof(AccessDeniedException))]
        void SwitchOn(UserCredentials userCredentials, Guid relayId);

        [OperationContract(IsInitiating = true)]
        [FaultContractAttribute(typeof(WrongUserCredentialsException))]
        [FaultContractAttribute(typeof(InvalidSubDeviceIdException))]
        [FaultContractAttribute(typeof(AccessDeniedException))]
        void SwitchOff(UserCredentials userCredentials, Guid relayId);
    }

    /// <summary>
    /// The session ties later PTZ calls to the video input chosen in BeginInitialize.
    /// </summary>
    [DeliveryRequirements(RequireOrderedDelivery = true)]
    [ServiceContract(Name = "IPTZService", SessionMode = SessionMode.Required, Namespace = "Ixdalin.VideoSDKs.DVR.DVRService.ServiceContracts.IPTZService")]
    public interface IAsyncPTZService
    {
        /// <summary>
        /// Fails with a typed fault for bad credentials, an unknown video input id, or missing
        /// permission.
        /// </summary>
        [OperationContract(AsyncPattern = true, IsInitiating = true)]
        [FaultContractAttribute(typeof(WrongUserCredentialsException))]
        [FaultContractAttribute(typeof(InvalidSubDeviceIdException))]
        [FaultContractAttribute(typeof(AccessDeniedException))]
        IAsyncResult BeginInitialize(UserCredentials userCredentials, Guid videoInputId, AsyncCallback asyncCallback, object asyncState);
        PTZDeviceInfo EndInitialize(IAsyncResult asyncResult);

        /// <summary>
        /// Focus, iris, zoom and move take plain integer speeds; any range checks are left to the
        /// service.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFocus(int focusSpeed, AsyncCallback asyncCallback, object asyncState);
        void EndFocus(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginIris(int irisSpeed, AsyncCallback asyncCallback, object asyncState);
        void EndIris(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginZoom(int zoomSpeed, AsyncCallback asyncCallback, object asyncState);
        void EndZoom(IAsyncResult asyncResult);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginMove(int panSpeed, int tiltSpeed, AsyncCallback asyncCallback, object asyncState);
        void EndMove(IAsyncResult asyncResult);

        /// <summary>
        /// The preposition is passed as a string rather than a number.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginMoveToPreposition(string preposition, AsyncCallback asyncCallback, object asyncState);
        void EndMoveToPreposition(IAsyncResult asyncResult);

        /// <summary>
        /// Passes a raw command string through to the PTZ device.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSendCommand(string command, AsyncCallback asyncCallback, object asyncState);
        void EndSendCommand(IAsyncResult asyncResult);
    }
}
