// Stand-in for WPF's transforms and image sources (PresentationCore): the matrix transform and the tiles' image source
// type of 164's tile layer. The transform keeps its matrix; nothing is painted.
namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }

    public abstract class Transform
    {
    }

    public sealed class MatrixTransform : Transform
    {
        public Matrix Matrix { get; set; }
    }
}
