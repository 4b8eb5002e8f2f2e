using System;
using System.Drawing;
using Ixdalin.Collections.Generic;
using Ixdalin.Controls.Toolkit;

namespace ObjectRepository.Toolkit {

  /// <summary>
  /// Maps Object based on Type as key to Image.
  /// </summary>
  public class HierarchicalType2SingleImageMap : INotifyImageProvider, ImageProvider {
#region fields
    private HierarchicalType2SingleObjectMap<Image> mapping = new HierarchicalType2SingleObjectMap<Image>();
#endregion
#region constructor
    public HierarchicalType2SingleImageMap() {
    }

    /// <summary>
    /// Copy constructor. 
    /// Also sets changes handler.
    /// </summary>
    public HierarchicalType2SingleImageMap(HierarchicalType2SingleImageMap rhs) {
      // The map is deep cloned, so later edits to this copy do not touch the source.
      mapping = rhs.mapping.DeepClone();

      // Subscribing to the source keeps this copy alive for as long as the source lives and
      // re-syncs it on each change.
      rhs.ImagesChanged += OnImagesChangedEvent;
    }

    private void OnImagesChangedEvent(Object sender, EventArgs eventArgs) {
      HierarchicalType2SingleImageMap sourceMap = (HierarchicalType2SingleImageMap)sender;
      // Source changes overwrite all local additions made to this copy.
      mapping = sourceMap.mapping.DeepClone();

      RaiseImagesChangedEvent();
    }

    public void RaiseImagesChangedEvent() {
      if (ImagesChanged != null) {
        ImagesChanged(this, EventArgs.Empty);
      }
    }
#endregion
#region methods

    /// <summary>
    /// Adds a key and a value.
    /// </summary>
    public void Add(Type key, Image image) {
      mapping.Add(key, image);
    }

    public Image this[Type key] {
      get {
        return mapping[key];
      }
      set {
        Add(key, value);
      }
    }

    /// <summary>
    /// Provides image for tag.
    /// </summary>
    Image ImageProvider.Image(object tag) {
      if (tag == null) return null;
      // Lookup uses the exact runtime type of the tag; how base types are matched depends on the
      // hierarchical map.
      return this[tag.GetType()];
    }

    public event EventHandler<EventArgs> ImagesChanged;
#endregion
  }
}
