/*
 * Creates the editor view model for the chap password dialog from the provider, validator and
 * service passed to each call. The mediator passed in at construction is checked and stored. Each
 * call returns a new GlobalChapPasswordEditorViewModel typed as its model-wrapper base, and the
 * constructor it calls reads the editor model from the provider.
 */
namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.GlobalChapPassword
{
    using Ixdalin.Frontend.Framework.Wpf;
    using Ixdalin.Infrastructure.ArgumentGuard;
    using Ixdalin.Utilities;
    using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.GlobalChapPassword;
    using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Validator;
    using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.GlobalChapPassword;

    /// <summary>
    /// ViewModel factory for 'Set chap password' dialog.
    /// </summary>
    /// <seealso cref="GlobalChapPasswordEditorViewModel" />
    public class GlobalChapPasswordEditorViewModelFactory : IGlobalChapPasswordEditorViewModelFactory
    {
        /// <summary>
        /// Supplied once through the constructor and kept for the factory's lifetime.
        /// </summary>
        private readonly IMediator globalMediator;

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalChapPasswordEditorViewModelFactory"/> class.
        /// </summary>
        /// <param name="globalMediator">The global mediator.</param>
        public GlobalChapPasswordEditorViewModelFactory(IMediator globalMediator)
        {
            // The guard runs before the mediator is stored.
            ArgumentGuard.VerifyNullObject(globalMediator, nameof(globalMediator));

            this.globalMediator = globalMediator;
        }

        /// <inheritdoc />
        public ModelWrapperViewModel<GlobalChapPasswordEditorModel> CreateGlobalChapPasswordEditorViewModel(
            IGlobalChapPasswordEditorModelProvider editorModelProvider,
            IChapPasswordValidator passwordValidator,
            IChapPasswordService chapPasswordService)
        {
            // Every call builds a separate view model with its own commands, rows and cancellation
            // state. The constructor it calls checks the provider and service and takes the model
            // from editorModelProvider.Model.
            return new GlobalChapPasswordEditorViewModel(editorModelProvider, passwordValidator, chapPasswordService);
        }
    }
}
