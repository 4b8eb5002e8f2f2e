// Stand-in for WPF's data template selection (PresentationFramework): the base type 137's device password template
// selectors derive from, so that the Config Wizard's device passwords part loads. No template is ever applied here.
namespace System.Windows
{
    public class DataTemplate
    {
    }
}

namespace System.Windows.Controls
{
    public class DataTemplateSelector
    {
        public virtual DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return null;
        }
    }
}
