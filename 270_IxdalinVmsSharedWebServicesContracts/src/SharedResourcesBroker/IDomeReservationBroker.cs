namespace Ixdalin.Vms.Shared.WebServices.Contracts.SharedResourcesBroker
{
    using System;
    using System.ServiceModel;

    /// <summary>
    /// Reserves a PTZ dome for the calling session. A reservation holds only as long as the client
    /// keeps continuing it with the token it got; finishing it frees the dome for other users.
    /// Failures of the broker come as ResourceAccessFault.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IDomeReservationBroker
    {
        [OperationContract(AsyncPattern = true)]
        [FaultContract(typeof(ResourceAccessFault))]
        IAsyncResult BeginRequestDomeReservation(Guid resourceId, AsyncCallback callback, object asyncState);

        ReservationResult EndRequestDomeReservation(IAsyncResult result);

        [OperationContract(AsyncPattern = true)]
        [FaultContract(typeof(ResourceAccessFault))]
        IAsyncResult BeginContinueDomeReservation(ReservationToken reservationToken, AsyncCallback callback, object asyncState);

        ReservationResult EndContinueDomeReservation(IAsyncResult result);

        /// <summary>
        /// True when the reservation of the token was released, false when the token held none.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        [FaultContract(typeof(ResourceAccessFault))]
        IAsyncResult BeginFinishDomeReservation(ReservationToken reservationToken, AsyncCallback callback, object asyncState);

        bool EndFinishDomeReservation(IAsyncResult result);
    }
}
