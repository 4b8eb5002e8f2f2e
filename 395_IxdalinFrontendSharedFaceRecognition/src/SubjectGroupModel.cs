using System.Windows.Media;

namespace Ixdalin.Frontend.Shared.FaceRecognition.SubjectManagement
{
    /// <summary>A group of face recognition subjects (e.g. "Staff"), shown by its name and colour.</summary>
    public class SubjectGroupModel
    {
        public SubjectGroupModel(string name, Color color)
        {
            Name = name;
            Color = color;
        }

        public string Name { get; }

        public Color Color { get; }
    }
}
