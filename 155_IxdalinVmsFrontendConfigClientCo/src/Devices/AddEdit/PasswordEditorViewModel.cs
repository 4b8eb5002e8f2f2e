namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.AddEdit
{
    using System.ComponentModel.DataAnnotations;
    using Ixdalin.Frontend.Framework.Wpf;
    using Ixdalin.Infrastructure.ArgumentGuard;
    using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Validator;
    using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.AddEditDialog;

    /// <summary>
    /// ViewModel of a password field: edits the model's password and checks it with the validator after each change.
    /// </summary>
    public class PasswordEditorViewModel : ModelWrapperViewModel<PasswordEditModel>
    {
        private readonly IChapPasswordValidator passwordValidator;

        public PasswordEditorViewModel(PasswordEditModel model, IChapPasswordValidator passwordValidator)
            : base(model)
        {
            ArgumentGuard.VerifyNullObject(model, nameof(model));
            ArgumentGuard.VerifyNullObject(passwordValidator, nameof(passwordValidator));

            this.passwordValidator = passwordValidator;
            this.Validate();
        }

        public string Password
        {
            get => this.GetValue(() => this.Model.Password);
            set
            {
                this.SetValue(value, this.Model.Password, val => this.Model.Password = val);
                this.Validate();
            }
        }

        /// <summary>Gets a value indicating whether the password passes the validator.</summary>
        public bool IsValid { get; private set; }

        /// <summary>Gets the text of the rule the password breaks; null when it is valid.</summary>
        public string ErrorMessage { get; private set; }

        private void Validate()
        {
            var result = this.passwordValidator.ValidatePassword(this.Model.Password ?? string.Empty);
            this.IsValid = result == ValidationResult.Success;
            this.ErrorMessage = result?.ErrorMessage;
            this.RaisePropertyChanged(nameof(this.IsValid));
            this.RaisePropertyChanged(nameof(this.ErrorMessage));
        }
    }
}
