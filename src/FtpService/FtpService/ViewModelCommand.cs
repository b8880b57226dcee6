/*
 * Wraps a parameterless action as a WPF command that ignores any command parameter.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Beldevo.Year_2021_Rep.FtpService
{
    public class ViewModelCommand : ICommand
    {
        private Action _handler;
        public ViewModelCommand(Action handler)
        {
            _handler = handler;
        }
        /// <summary>
        /// Always true, so bound controls are never disabled by this command.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            _handler();
        }
    }
}
