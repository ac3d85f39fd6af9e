/*
 * Gives the models change notification: setters call SetProperty, which stores a value that
 * differs and then raises PropertyChanged with the name of the calling property.
 */
using System.ComponentModel;
using Models.Annotations;

namespace Models
{
    public class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        protected bool SetProperty<T>(ref T storage, T value, [System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
        {
            // Equals copes with nulls and boxed value types, so assigning an equal value returns
            // false and raises no event.
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        ~ModelBase()
        {
        }
    }
}
