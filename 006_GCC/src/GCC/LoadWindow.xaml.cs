/*
 * Shows a movable loading window in one of two layouts. It closes itself once a background
 * thread's pipe-server setup for "Load_server" returns. Callers choose the layout with Set_Style
 * and the text with Set_Mesage. Window_Loaded starts the thread, which hands the close back to the
 * UI thread.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using GCC_Main_COMM_Fun;

namespace GCC;

public partial class LoadWindow : Window
{
    // Sub Window
    public LoadWindow()
    {
        InitializeComponent();
    }

    private readonly Pipe_Fun_Class Pipe_Server = new Pipe_Fun_Class();
    private Thread Wait_Thread;

    // Window Function Response
    public void LoadWindows_Message(int Fun_Sel)
    {
        // Fun_Sel is ignored, so any call closes the window.
        Close();
    }

    public void Set_Mesage(string Message_str)
    {
        Wait_Text.Text = Message_str;
        // Both text blocks get the same message, so it appears in whichever grid Set_Style made
        // visible.
        Start_text.Text = Message_str;
    }

    public void Set_Style(bool IS_Start)
    {
        // This also makes the window visible, so calling it alone is enough to show a hidden
        // window.
        Visibility = Visibility.Visible;
        if (IS_Start)
        {
            Wait_Grid.Visibility = Visibility.Collapsed;
            Start_Grid.Visibility = Visibility.Visible;
        }
        else
        {
            Wait_Grid.Visibility = Visibility.Visible;
            Start_Grid.Visibility = Visibility.Collapsed;
        }
    }

    private void Close_Wait_Window()
    {
        try
        {
            Pipe_Server.Create_PipeServer("Load_server");
            // Close must run on the UI thread that owns the window, so it is queued through the
            // Dispatcher instead of being called from this worker thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Close();
                Wait_Thread.Abort();
            }));
        }
        catch (Exception ex)
        {
            // Failures are only logged, and the window then stays open.
            Log_Fun.Save_to_Log("Close_Wait_Window", ex.Message);
        }
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        Wait_Thread = new Thread(Close_Wait_Window);
        // Because it is a background thread, it does not keep the process alive if the app exits
        // while still waiting.
        Wait_Thread.IsBackground = true;
        Wait_Thread.Start();
    }

    private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        DragMove();
    }
}
