using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MVVMSupport
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers run on the raising thread, because nothing is passed to a dispatcher here. An
        /// empty name tells WPF bindings that every property changed.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        /// <summary>
        /// То же, что OnPropertyChanged, но имя свойства задаётся явно.
        /// </summary>
        public void RaisePropertyChanged(string prop)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }
    }
}
