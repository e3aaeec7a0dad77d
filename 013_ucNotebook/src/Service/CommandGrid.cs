namespace ucNotebook.Service
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// A Grid that runs a command when the left mouse button is released over it. It also follows
    /// the command's CanExecute state by toggling IsEnabled.
    /// </summary>
    public class CommandGrid : Grid, ICommandSource
    {
        /// <summary>
        /// Kept in a field so the subscribed delegate stays alive. RoutedCommand forwards
        /// CanExecuteChanged to CommandManager.RequerySuggested, which holds handlers only weakly.
        /// </summary>
        private EventHandler canExecuteChangedHandler;
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(Object),
            typeof(CommandGrid),
            new UIPropertyMetadata(null));
        public Object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public static readonly DependencyProperty CommandTargetProperty =
            DependencyProperty.Register("CommandTarget", typeof(IInputElement),
            typeof(CommandGrid),
            new UIPropertyMetadata(null));
        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand),
            typeof(CommandGrid), new PropertyMetadata(null, CommandChanged));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Runs on every change of Command, receiving both the old and the new value so the
        /// subscription can be moved.
        /// </summary>
        private static void CommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CommandGrid commandGrid = (CommandGrid)d as CommandGrid;
            commandGrid?.HoopUpCommand((ICommand)e.OldValue, (ICommand)e.NewValue);
        }

        /// <summary>
        /// Old subscription is dropped before the new one is added, so a grid never listens to two
        /// commands at once. A null new value just leaves it unsubscribed.
        /// </summary>
        private void HoopUpCommand(ICommand oldCommand, ICommand newCommand)
        {
            if (oldCommand != null)
            {
                RemoveCommand(oldCommand, newCommand);
            }
            AddCommand(oldCommand, newCommand);
            OnCanExecuteChanged(this, EventArgs.Empty);
        }

        private void RemoveCommand(ICommand oldCommand, ICommand newCommand)
        {
            // A fresh delegate for the same instance method compares equal to the one added
            // earlier, so this removes that subscription.
            EventHandler handler = OnCanExecuteChanged;
            oldCommand.CanExecuteChanged -= handler;
        }
        private void AddCommand(ICommand oldCommand, ICommand newCommand)
        {
            canExecuteChangedHandler = new EventHandler(OnCanExecuteChanged);
            if (newCommand != null)
            {
                newCommand.CanExecuteChanged += canExecuteChangedHandler;
            }
        }

        /// <summary>
        /// A RoutedCommand needs CommandTarget to route its CanExecute query. Any other command is
        /// asked with the parameter only. With no command set, IsEnabled is left as it is.
        /// </summary>
        private void OnCanExecuteChanged(System.Object sender, EventArgs e)
        {
            if (Command != null)
            {
                RoutedCommand command = Command as RoutedCommand;
                if (command != null)
                    IsEnabled = command.CanExecute(CommandParameter, CommandTarget);
                else
                    IsEnabled = Command.CanExecute(CommandParameter);
            }
        }

        /// <summary>
        /// Preview events tunnel, so a release over any child element also runs the command. While
        /// IsEnabled is false, WPF delivers no mouse input here, so nothing runs.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            if (Command != null)
            {
                RoutedCommand command = Command as RoutedCommand;
                if (command != null)
                    command.Execute(CommandParameter, CommandTarget);
                else
                    Command.Execute(CommandParameter);
            }
        }
    }
}
