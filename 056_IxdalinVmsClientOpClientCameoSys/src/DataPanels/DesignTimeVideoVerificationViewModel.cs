/*
 * Holds settable name, image, timing and verification-state properties, plus grant and deny
 * commands whose actions do nothing. Both commands are enabled only while IsCommandEnabled is
 * true. Every setter stores its value through SetProperty. IsCommandEnabled also tells both
 * commands to ask again whether they can run.
 */
using System.Windows.Media;
using Ixdalin.Frontend.Framework.Wpf;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace.DataPanels
{
    public class DesignTimeVideoVerificationViewModel : ViewModel
    {
        private bool isCommandEnabled;
        private string firstName;
        private string lastName;
        private ImageSource personImage;
        private double timeFraction;
        private int remainingSeconds = 0;
        private VideoVerificationState videoVerificationState;

        public DesignTimeVideoVerificationViewModel()
        {
            // The can-execute lambdas read IsCommandEnabled each time they are queried, so a
            // changed value only reaches bound controls after RaiseCanExecuteChanged.
            this.GrantAccessCommand = new DelegateCommand(() => { }, () => this.IsCommandEnabled);
            this.DenyAccessCommand = new DelegateCommand(() => { }, () => this.IsCommandEnabled);
        }

        public bool IsCommandEnabled
        {
            get => this.isCommandEnabled;
            set
            {
                this.SetProperty(ref this.isCommandEnabled, value);
                // This runs after SetProperty so the lambdas see the new value. Without these two
                // calls, controls bound to the commands would keep their old enabled state.
                this.GrantAccessCommand.RaiseCanExecuteChanged();
                this.DenyAccessCommand.RaiseCanExecuteChanged();
            }
        }

        public VideoVerificationState VideoVerificationState
        {
            get => this.videoVerificationState;
            set => this.SetProperty(ref this.videoVerificationState, value);
        }

        public string FirstName
        {
            get => this.firstName;
            set => this.SetProperty(ref this.firstName, value);
        }

        public string LastName
        {
            get => this.lastName;
            set => this.SetProperty(ref this.lastName, value);
        }

        public ImageSource PersonImage
        {
            get => this.personImage;
            set => this.SetProperty(ref this.personImage, value);
        }

        public double TimeFraction
        {
            get => this.timeFraction;
            set => this.SetProperty(ref this.timeFraction, value);
        }

        public int RemainingSeconds
        {
            get => this.remainingSeconds;
            set => this.SetProperty(ref this.remainingSeconds, value);
        }

        public DelegateCommand GrantAccessCommand { get; }

        public DelegateCommand DenyAccessCommand { get; }
    }
}
