using System;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Collections;
using Ixdalin.Collections.Generic;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Utilities;

namespace ObjectRepository.Toolkit {
  /// <summary>
  /// Compound of single menus to a multi menu.
  /// </summary>
  public class HierarchicalType2MultiMenuProviderMap : MenuProvider2, MenuProvider, IMenuProviderContext {
    #region fields
    /// <summary>
    /// Used only to resolve the tag whose type selects the menu providers; the constructor cannot
    /// replace it.
    /// </summary>
    private DataObjectProvider typeObjectProvider = new DefaultObjectProvider();
    private DataObjectProvider menuObjectProvider = new DefaultObjectProvider();
    private HierarchicalType2MultiObjectsMap<MenuProvider> menus = new HierarchicalType2MultiObjectsMap<MenuProvider>();
    #endregion

    #region constructors
    public HierarchicalType2MultiMenuProviderMap() {
      UseSeparators = true;
    }

    /// <summary>
    /// Helper method to simplify instantiation.
    /// </summary>
    public static HierarchicalType2MultiMenuProviderMap CreateForDeviceTree() {
      return new HierarchicalType2MultiMenuProviderMap(new DefaultObjectProvider());
    }

    /// <summary>
    /// Helper method to simplify instantiation.
    /// </summary>
    public static HierarchicalType2MultiMenuProviderMap CreateForLogicalTree() {
      return new HierarchicalType2MultiMenuProviderMap(new LogicalTreeObjectProvider());
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="menuObjectProvider">Provides real object based on tag.</param>
    public HierarchicalType2MultiMenuProviderMap(DataObjectProvider menuObjectProvider) {
      UseSeparators = true;
      // Replaces the default provider; this one maps the tags handed to each underlying menu
      // provider.
      this.menuObjectProvider = menuObjectProvider;
    }
    #endregion
    #region methods

    /// <summary>
    ///  Adds a key and one value or more then one values.
    /// </summary>
    public void Add(Type key, MenuProvider val, params MenuProvider[] values) {
      menus.Add(key, val, values);
    }

    public void Remove(Type key) {
      menus.Remove(key);
    }

    /// <summary>
    /// Removes a provider
    /// </summary>
    public void RemoveProvider(MenuProvider val) {
      menus.Remove(val);
    }

    /// <summary>
    /// Removes a key and one value.
    /// </summary>
    public void Remove(Type key, MenuProvider val) {
      menus.Remove(key, val);
    }

    /// <summary>
    /// Provides a menu for a tag.
    /// </summary>
    Menu MenuProvider.Menu(object tag) {
      // A single tag is treated as a path of length one, so both interfaces share the same logic.
      return ((MenuProvider2)this).Menu(new[]{tag});
    }


    #region |---- IMenuProviderContext interface implementation ----
    /// <summary>
    /// Additional context for underlying menu providers
    /// </summary>
    public object Context { get; set; }
    #endregion

    /// <summary>
    /// Provides a menu for a tag.
    /// </summary>
    Menu MenuProvider2.Menu(object[] tagPath) {
      if (tagPath == null || tagPath.Length == 0) {
        return null;
      }
      // The last element of the path is the node the menu is built for.
      object tag = tagPath[tagPath.Length - 1];

      if (tag is IWrapperObject) {
        tag = ((IWrapperObject)tag).WrappedObject;
      }

      object dataObject = typeObjectProvider.Object(tag);
      if (dataObject == null) {
        return null;
      }

      Type       mapKey   = dataObject.GetType();
      ContextMenu compound = new ContextMenu();

      // Every provider registered for the object's type is asked in turn, and their menus are
      // merged into one.
      foreach (MenuProvider provider in menus[mapKey]) {
        //Provide context
        IMenuProviderContext contextProvider = provider as IMenuProviderContext;
        if (contextProvider != null) {
          // Context is set only for the duration of this call and cleared afterwards, so a
          // provider never keeps a stale context.
          contextProvider.Context = Context;
        }

        MenuProvider2 multiMenuProvider = provider as MenuProvider2;
        // Multi-menu providers get the whole path mapped element by element; single providers get
        // only the mapped last tag.
        Menu menu = multiMenuProvider != null ? multiMenuProvider.Menu(tagPath.Select(menuObjectProvider.Object).ToArray())
                                                : provider.Menu(menuObjectProvider.Object(tagPath[tagPath.Length - 1]));
        //Reset context
        if (contextProvider != null) {
          contextProvider.Context = null;
        }

        if (menu == null) continue;

        // Empty menus are skipped so they add neither items nor separators.
        if (menu.MenuItems.Count > 0) {
          compound.MergeMenu(menu);
          // MergeMenu does not carry over Tag values, so tags are copied back by matching item
          // text.
          CopyTags(compound, menu);
        }
      }

      if (UseSeparators == false) {
        return compound;
      }
      return AddRulerBetweenMergeOrders(compound);
    }

    /// <summary>
    /// Items are matched by ordinal text equality and only the first match receives the tag, so
    /// items with duplicate text can end up with the wrong tag.
    /// </summary>
    private static void CopyTags(Menu mergedMenu, Menu menuPart) {
      foreach (MenuItem menuPartItem in menuPart.MenuItems) {

        foreach (MenuItem mergedMenuItem in mergedMenu.MenuItems) {
          bool equalTexts = (String.CompareOrdinal(menuPartItem.Text, mergedMenuItem.Text) == 0);
          if (equalTexts == false) {
            continue;
          }

          mergedMenuItem.Tag = menuPartItem.Tag;
          break;
        }
      }
    }

    /// <summary>
    /// Indicates whether menu separators are inserted between <see cref="MenuItem"/>s
    /// with different <see cref="MenuItem.MergeOrder"/>s or not.
    /// </summary>
    public bool UseSeparators { get; set; }


    /// <summary>
    /// Separate items in different merge order.
    /// </summary>
    private static ContextMenu AddRulerBetweenMergeOrders(ContextMenu menu) {
      Menu.MenuItemCollection items     = menu.MenuItems;
      int                     itemCount = items.Count;

      int index = 0;
      while (index < itemCount) {
        // The last item has no successor to compare with.
        if (index + 1 == itemCount) {
          break;
        }

        MenuItem item0 = menu.MenuItems[index];
        MenuItem item1 = menu.MenuItems[index + 1];

        // A separator goes only where merge order rises, e.g. orders 0,0,1 become 0,0,-,1; equal
        // or falling orders get none.
        if (item0.MergeOrder < item1.MergeOrder) {
          MenuItem ruler = new MenuItem("-");
          ruler.MergeOrder = item1.MergeOrder;
          menu.MenuItems.Add(index + 1, ruler);

          // The inserted ruler is skipped and the count adjusted so the loop covers the grown
          // collection.
          itemCount++;
          index++;
        }

        index++;
      }

      return menu;
    }
    #endregion
  }
}
