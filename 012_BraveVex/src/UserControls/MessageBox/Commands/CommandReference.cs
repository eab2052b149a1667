/*
 * An ICommand that forwards to another command held in its Command dependency property, so a
 * command can be set through binding. It is a Freezable, so it can live in resources. When Command
 * changes, the CanExecuteChanged subscription moves from the old command to the new one. The
 * command's notifications are re-raised with this object as sender.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace BraveVex.UserControls.MessageBox.Commands
{
    public class CommandReference : Freezable, ICommand
    {
        #region public properties

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(CommandReference), new PropertyMetadata(
                delegate(DependencyObject target, DependencyPropertyChangedEventArgs e)
                {
                    CommandReference cr = target as CommandReference;

                    // Unsubscribing from the old command first keeps a replaced command from still
                    // raising events through this reference.
                    if (e.OldValue is ICommand)
                    {
                        ((ICommand)e.OldValue).CanExecuteChanged -= cr.OnCommandCanExecuteChanged;
                    }
                    if (e.NewValue is ICommand)
                    {
                        ((ICommand)e.NewValue).CanExecuteChanged += cr.OnCommandCanExecuteChanged;
                    }
                }
                ));

        #endregion

        #region public methods
        public event EventHandler CanExecuteChanged;

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public bool CanExecute(object parameter)
        {
            // With no Command set, the reference reports that it cannot execute.
            return (Command != null && Command.CanExecute(parameter));
        }

        public void Execute(object parameter)
        {
            // Expects Command to be set, as CanExecute returning true ensures.
            Command.Execute(parameter);
        }

        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
