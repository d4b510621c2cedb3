/*
 * Declares the drag and double-click events an input element exposes to act as a thumb, using the
 * same handler types as WPF's Thumb.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace WPFLauncher.View.UI
{
    public interface ICustomThumb : IInputElement
    {
        event DragStartedEventHandler DragStarted;
        event DragDeltaEventHandler DragDelta;
        event DragCompletedEventHandler DragCompleted;
        event MouseButtonEventHandler MouseDoubleClick;
    }
}
