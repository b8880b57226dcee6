/*
 * An MDI child window that creates its own FtpServiceViewModel as its data context. When a list
 * item is clicked, it asks that view model to open the clicked directory.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WPF.MDI;

namespace Beldevo.Year_2021_Rep.FtpService
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : MdiChild
    {
        FtpServiceViewModel ViewModel;
        public MainWindow()
        {
            InitializeComponent();
            ViewModel = new FtpServiceViewModel();
            this.DataContext = ViewModel;
        }

        private void lv_SelectionChanged(object sender, MouseButtonEventArgs e)
        {
            object selected = (sender as ListView).SelectedItem;
            // A null selection or a non-FileStruct item fails this test, so nothing happens. Plain
            // files are skipped by the directory check below.
            if (selected is FileStruct)
            {
                FileStruct fs = (FileStruct)selected;
                if (fs.IsDirectory)
                {
                    ViewModel.TraverseFolder(fs.Name);
                }
            }
        }
    }
}
