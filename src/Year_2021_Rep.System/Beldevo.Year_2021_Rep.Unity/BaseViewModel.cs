/*
 * Base view model that raises PropertyChanged for whatever property name a caller passes.
 */
using System.ComponentModel;

namespace Beldevo.Year_2021_Rep.Unity
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // The local copy keeps the null check and the call on the same handler list.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
