// Stand-in for the WPF.MDI library (not served by NuGet): only what the FTP window uses.
// MdiChild is the window's base class with a bindable Title; MdiContainer shows its Children one over another.
using System.Windows;
using System.Windows.Controls;

namespace WPF.MDI
{
    public class MdiChild : ContentControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(MdiChild));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
    }

    public class MdiContainer : ItemsControl
    {
        public MdiContainer()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(Grid)));
        }

        public ItemCollection Children
        {
            get { return Items; }
        }
    }
}
