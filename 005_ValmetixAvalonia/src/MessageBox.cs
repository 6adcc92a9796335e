/*
 * A simple dialog window. The constructor lays out a text above a right-aligned row of buttons,
 * one for each flag set in the buttons argument. A click stores that flag in result and closes the
 * window.
 */
using System;
using Avalonia.Controls;
using Avalonia.Layout;

namespace Valmetix.Avalonia
{
    public enum MessageBoxStyle
    {
        Info,
    }

    [Flags]
    public enum MessageBoxButtons
    {
        /// <summary>
        /// These are distinct bits so callers can combine them, e.g. Yes | No (6) shows both
        /// buttons.
        /// </summary>
        Yes = 2,
        No = 4,
    }

    /// <summary>
    /// A dialog with a text and one button per given flag; result is the button pressed.
    /// </summary>
    public class MessageBox : Window
    {
        /// <summary>
        /// Stays 0, which matches no button, if the window is closed without a click.
        /// </summary>
        public MessageBoxButtons result;

        public MessageBox(string text, MessageBoxStyle style, MessageBoxButtons buttons)
        {
            Title = style.ToString();
            SizeToContent = SizeToContent.WidthAndHeight;
            var buttonPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Spacing = 8 };
            foreach (MessageBoxButtons button in Enum.GetValues(typeof(MessageBoxButtons)))
            {
                if (!buttons.HasFlag(button)) continue;
                var btn = new Button { Content = button.ToString(), MinWidth = 60 };
                btn.Click += (s, e) =>
                {
                    result = button;
                    Close();
                };
                buttonPanel.Children.Add(btn);
            }
            Content = new StackPanel { Margin = new global::Avalonia.Thickness(16), Spacing = 16, Children = { new TextBlock { Text = text }, buttonPanel } };
        }
    }
}
