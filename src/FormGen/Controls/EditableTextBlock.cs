/*
 * Shows a string as plain text and, once Edit is called, swaps in a text box in the same grid
 * cell. Edit saves the current Text, fills and selects the box, and gives it focus. Enter, Escape
 * or losing focus then run Finish, which hides the box, writes its text back unless Escape was
 * pressed, raises EditFinished, and restores the saved text if a handler set Revert.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace FormGen
{
    /// <summary>
    /// Text shown as a text block which can be turned into an edit box by Edit()
    /// </summary>
    public class EditableTextBlock : Grid
    {
        /// <summary>
        /// Binds two-way by default, so a binding on Text receives the text Finish commits without
        /// setting Mode.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EditableTextBlock),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private TextBlock _textBlock = new TextBlock();
        private TextBox _textBox = new TextBox();
        /// <summary>
        /// Text as it was at the last Edit call; Finish puts it back when a handler sets Revert.
        /// </summary>
        private string _oldText = string.Empty;

        public event EventHandler<EditFinishedEventArgs> EditFinished;

        public EditableTextBlock()
        {
            // The text block follows Text through a binding whose source is this control, so it
            // shows every change without extra code.
            _textBlock.SetBinding(TextBlock.TextProperty, new Binding("Text") { Source = this });
            _textBox.Visibility = Visibility.Collapsed;
            _textBox.PreviewKeyDown += OnTextBoxKeyDown;
            _textBox.LostKeyboardFocus += OnTextBoxLostFocus;
            Children.Add(_textBlock);
            Children.Add(_textBox);
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Turns the text into an edit box with the keyboard focus
        /// </summary>
        public void Edit()
        {
            _oldText = Text;
            _textBox.Text = Text;
            _textBlock.Visibility = Visibility.Collapsed;
            _textBox.Visibility = Visibility.Visible;
            _textBox.SelectAll();
            Keyboard.Focus(_textBox);
        }

        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Escape)
            {
                // Marking the key handled in the preview stage keeps the text box from acting on
                // it as well.
                e.Handled = true;
                Finish(e.Key == Key.Escape, e.Key == Key.Enter);
            }
        }

        private void OnTextBoxLostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Finish(false, false);
        }

        /// <summary>
        /// Leaves editing, keeps the new text unless cancelled or reverted by a handler
        /// </summary>
        private void Finish(bool cancelled, bool finishedWithEnter)
        {
            // Makes Finish run once per edit: hiding the focused box can fire OnTextBoxLostFocus,
            // which returns here.
            if (_textBox.Visibility != Visibility.Visible) return;
            _textBox.Visibility = Visibility.Collapsed;
            _textBlock.Visibility = Visibility.Visible;
            if (!cancelled) Text = _textBox.Text;

            EditFinishedEventArgs args = new EditFinishedEventArgs(cancelled, finishedWithEnter);
            if (EditFinished != null) EditFinished(this, args);
            // Text was already set from the box before handlers ran, so a revert overwrites that.
            // After Escape it rewrites the value it already had.
            if (args.Revert) Text = _oldText;
        }
    }
}
