using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixdalin.MapView.Core.Annotations;
using JetBrains.Annotations;

namespace Ixdalin.MapView.Core
{
    /// <summary>
    /// Base class for bindable objects.
    /// </summary>
    public class BindableBase : INotifyPropertyChanged
    {
        /// <inheritdoc/>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set storage value, invoke <see cref="OnPropertyChanged"/> when changed.
        /// </summary>
        /// <typeparam name="T">The storage value type.</typeparam>
        /// <param name="storage">The storage instance.</param>
        /// <param name="value">The value.</param>
        /// <param name="propertyName">The property name.</param>
        /// <returns>Returns the true if value was changed.</returns>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Uses object.Equals, so reference types compare by their Equals override and two
            // nulls count as equal, which raises no event.
            if (Equals(storage, value))
            {
                return false;
            }

            // The storage is assigned before the event fires so that handlers reading the property
            // see the new value.
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Invokes <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is read once through the null-conditional, so a subscriber removed
            // between the check and the call does not cause a null reference.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
