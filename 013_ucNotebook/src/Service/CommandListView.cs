namespace ucNotebook.Service
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Same command wiring as CommandGrid, applied to a ListView. The command runs on left-button
    /// release anywhere in the list, including over items.
    /// </summary>
    public class CommandListView : ListView, ICommandSource
    {
        /// <summary>
        /// Held in a field so the delegate outlives weak subscriptions such as
        /// CommandManager.RequerySuggested.
        /// </summary>
        private EventHandler canExecuteChangedHandler;
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(Object),
            typeof(CommandListView),
            new UIPropertyMetadata(null));
        public Object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public static readonly DependencyProperty CommandTargetProperty =
            DependencyProperty.Register("CommandTarget", typeof(IInputElement),
            typeof(CommandListView),
            new UIPropertyMetadata(null));
        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand),
            typeof(CommandListView), new PropertyMetadata(null, CommandChanged));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        private static void CommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CommandListView commandGrid = (CommandListView)d as CommandListView;
            commandGrid?.HoopUpCommand((ICommand)e.OldValue, (ICommand)e.NewValue);
        }

        /// <summary>
        /// Unsubscribe from the old command first, then subscribe to the new one. A null new
        /// command leaves the list unsubscribed.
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
            EventHandler handler = OnCanExecuteChanged;
            // Delegates built from the same method on the same instance are equal, so this
            // detaches the earlier subscription.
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
        /// Routed commands are queried with CommandTarget as well as the parameter. Without a
        /// command the enabled state stays unchanged.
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
        /// Tunnelling preview event, so the release fires even when an item or child handles the
        /// normal event. A disabled list gets no mouse input.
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
