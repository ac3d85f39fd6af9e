/*
 * Holds a single Color, black at first, behind a property that raises PropertyChanged so that
 * bindings to it update when it is reassigned.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Helpers.Xamarin.Utilities
{
    public class ColorReference : INotifyPropertyChanged
    {
        private Color _color = Color.Black;

        public event PropertyChangedEventHandler? PropertyChanged;

        public Color Color
        {
            get => _color;
            // Raises the event on every set, even when the new color equals the old one.
            set
            {
                _color = value;
                OnPropertyChanged();
            }
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
