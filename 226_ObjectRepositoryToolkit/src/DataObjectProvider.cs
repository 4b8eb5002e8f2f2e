/*
 * Defines how a tag is mapped to the object that stands behind it.
 */
namespace ObjectRepository.Toolkit {

  public interface DataObjectProvider {
    object Object(object tag);
  }
}
