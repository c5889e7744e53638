/*
 * An ICommand that passes each Execute parameter to the action given to the constructor.
 * CanExecute always returns true, and this class never raises CanExecuteChanged.
 */
using System;
using System.Windows.Input;

namespace SelraRa.Framework.Controls.TabView
{
    public class TabNavigationTapCommand : ICommand
    {
        private readonly Action<object> execute;

        public TabNavigationTapCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
