/*
 * A ContentView that exposes Pressed and Released events. These fire only when other code calls
 * RaisePressed or RaiseReleased.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace VallaTro.UI.Views
{
    public class PressableView : ContentView
    {
        public event EventHandler Pressed;
        public event EventHandler Released;
        public bool IsPressable
        {
            // Returns true as soon as any handler is attached to either event. Removing every
            // handler makes it false again.
            get { return Pressed != null || Released != null; }
        }

        public PressableView()
        {            
        }

        public void RaisePressed()
        {            
            Pressed?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseReleased()
        {            
            Released?.Invoke(this, EventArgs.Empty);
        }
    }
}
