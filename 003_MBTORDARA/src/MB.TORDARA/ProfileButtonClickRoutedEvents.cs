namespace MB.TORDARA
{
    using System.Collections.Generic;
    using System.Windows;
    using Norrano.IC.Profile;

    public delegate void ProfileExportButtonClickRoutedEventHandler(object sender, ProfileExportButtonClickRoutedEventArgs e);

    public delegate void ProfileImportButtonClickRoutedEventHandler(object sender, ProfileImportButtonClickRoutedEventArgs e);

    public delegate void ProfileEditButtonClickRoutedEventHandler(object sender, ProfileEditButtonClickRoutedEventArgs e);

    public delegate void ProfileAddButtonClickRoutedEventHandler(object sender, ProfileAddButtonClickRoutedEventArgs e);

    public delegate void ProfileRemoveButtonClickRoutedEventHandler(object sender, ProfileRemoveButtonClickRoutedEventArgs e);

    /// <summary>
    /// Export: the file the user chose to write the profile to.
    /// </summary>
    public class ProfileExportButtonClickRoutedEventArgs : RoutedEventArgs
    {
        public ProfileExportButtonClickRoutedEventArgs(RoutedEvent routedEvent, string newFilePath) : base(routedEvent)
        {
            this.NewFilePath = newFilePath;
        }

        public string NewFilePath { get; private set; }
    }

    /// <summary>
    /// Import: the file the user chose to read a profile from.
    /// </summary>
    public class ProfileImportButtonClickRoutedEventArgs : RoutedEventArgs
    {
        public ProfileImportButtonClickRoutedEventArgs(RoutedEvent routedEvent, string newFilePath) : base(routedEvent)
        {
            this.NewFilePath = newFilePath;
        }

        public string NewFilePath { get; private set; }
    }

    /// <summary>
    /// Rename: the profile with its new name.
    /// </summary>
    public class ProfileEditButtonClickRoutedEventArgs : RoutedEventArgs
    {
        public ProfileEditButtonClickRoutedEventArgs(RoutedEvent routedEvent, ICFileInfoIndex newItem) : base(routedEvent)
        {
            this.NewItem = newItem;
        }

        public ICFileInfoIndex NewItem { get; private set; }
    }

    /// <summary>
    /// Add: the profile the new one copies and the new profile.
    /// </summary>
    public class ProfileAddButtonClickRoutedEventArgs : RoutedEventArgs
    {
        public ProfileAddButtonClickRoutedEventArgs(RoutedEvent routedEvent, ICFileInfoIndex sourceItem, ICFileInfoIndex destinationItem) : base(routedEvent)
        {
            this.SourceItem = sourceItem;
            this.DestinationItem = destinationItem;
        }

        public ICFileInfoIndex SourceItem { get; private set; }

        public ICFileInfoIndex DestinationItem { get; private set; }
    }

    /// <summary>
    /// Remove: the profile selected before the removal and the removed ones.
    /// </summary>
    public class ProfileRemoveButtonClickRoutedEventArgs : RoutedEventArgs
    {
        public ProfileRemoveButtonClickRoutedEventArgs(RoutedEvent routedEvent, ICFileInfoIndex currentItem, List<ICFileInfoIndex> removedItems) : base(routedEvent)
        {
            this.CurrentItem = currentItem;
            this.RemovedItems = removedItems;
        }

        public ICFileInfoIndex CurrentItem { get; private set; }

        public List<ICFileInfoIndex> RemovedItems { get; private set; }
    }
}
