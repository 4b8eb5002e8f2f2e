using Ixdalin.Controls.Toolkit;

namespace ObjectRepository.Toolkit {
  using Ixdalin.Vms.Shared.Infrastructure.Services;
  using Packages;

  public class NamedObjectCaptionConsumer : CaptionConsumer {

    /// <summary>
    /// Constructor
    /// </summary>
    public NamedObjectCaptionConsumer() {
    }

    /// <summary>
    /// Sets caption on tag.
    /// </summary>
    void Ixdalin.Controls.Toolkit.CaptionConsumer.Caption(System.Object tag, System.String caption) {
      // Explicit interface entry point routes through the virtual CaptionImp so subclasses can
      // change how a caption is stored.
      CaptionImp(tag, caption);
    }

    /// <summary>
    /// Sets caption on tag.
    /// </summary>
    protected virtual void CaptionImp(System.Object tag, System.String caption) {
      // Tags that are not INamedObject are silently ignored, so renaming such nodes has no effect.
      if (tag is INamedObject) {
        ((INamedObject)tag).DisplayName = caption;
      }
    }
  }
  
  public class NamedObjectCaptionProvider : CaptionProvider  {

    /// <summary>
    /// Caption.
    /// </summary>
    System.String CaptionProvider.Caption(System.Object tag) {
      // Caption text comes from Util.GetCaption for any tag type.
      return Util.GetCaption(tag);
    }
  }
}
