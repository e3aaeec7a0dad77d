using System.Windows;

// The default styles of this assembly's own controls (FuncBtn1) are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
