/*
 * Hands the injected token provider to the license activation view model when the page is managed,
 * so the view model can build its computer signature from it.
 */
using Ixdalin.Core.Remote;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;

namespace Ixdalin.Vms.ConfigWizard.LicenseWizard.Pages.LicenseActivation
{
  public class LicenseActivationManager : IPageManager
  {
    private readonly LicenseActivationViewModel licenseActivationViewModel;
    private readonly ITokenProvider tokenProvider;


    public LicenseActivationManager( LicenseActivationViewModel licenseActivationViewModel, ITokenProvider tokenProvider )
    {
      this.licenseActivationViewModel = licenseActivationViewModel;
      this.tokenProvider = tokenProvider;
    }

    public void ManagePage()
    {
      // This must run before the view model's Reset, or GetToken finds no provider and the
      // signature comes out empty.
      licenseActivationViewModel.TokenProvider = tokenProvider;
    }
  }
}
