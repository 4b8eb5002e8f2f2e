/*
 * Holds the license activation page state: an activation key kept on the shared main model's
 * current licenses, a computer signature built as hex text from the token provider's bytes, and a
 * content object for the page. Reset clears the key, rebuilds the signature and clears the
 * content, and ContentHolder changes raise PropertyChanged.
 */
using System.ComponentModel;
using System.IO;
using Ixdalin.Core.Remote;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ViewModelSupport;
using log4net;

namespace Ixdalin.Vms.ConfigWizard.LicenseWizard.Pages.LicenseActivation
{
  public class LicenseActivationViewModel : IResetAvailable, IContentHolder, INotifyPropertyChanged
  {
    private static readonly ILog Logger = LogManager.GetLogger( typeof(LicenseActivationViewModel) );
    private readonly MainModel mainModel;


    public string ComputerSignature { get; set; }

    public string LicenseActivationKey
    {
      get => mainModel.CurrentLicenses.LicenseActivationKey;
      set
      {
        // Setting any key first drops the shown content, so nothing tied to the old key stays on
        // screen.
        SetContent( null );
        mainModel.CurrentLicenses.LicenseActivationKey = value;
      }
    }

    public ITokenProvider TokenProvider { get; set; }

    private object contentHolder;

    public object ContentHolder
    {
      get => contentHolder;
      set => PropertyChanged.SetPropertyValue( value, () => ContentHolder, p => { contentHolder = p; } );
    }

    public LicenseActivationViewModel( MainModel mainModel )
    {
      this.mainModel = mainModel;
    }

    private string GetToken()
    {
      if( TokenProvider == null )
      {
        Logger.Warn("Token provider could not be 'null'! Could not obtain computer signature!");
        // Without a provider, the signature is empty text rather than an exception.
        return string.Empty;
      }

      var sb = new StringWriter();
      foreach( var element in TokenProvider.GetToken() )
      {
        // Each byte becomes two upper-case hex digits and a space, so bytes 10 and 255 give "0A FF
        // ", keeping the trailing space.
        sb.Write( "{0:X2} ", element);
      }

      return sb.ToString();
    }

    public void Reset()
    {
      LicenseActivationKey = string.Empty;
      ComputerSignature = GetToken();
      SetContent( null );
    }

    public object GetContent()
    {
      return ContentHolder;
    }

    public void SetContent( object content )
    {
      ContentHolder = content;
    }

    public event PropertyChangedEventHandler PropertyChanged;
  }
}
