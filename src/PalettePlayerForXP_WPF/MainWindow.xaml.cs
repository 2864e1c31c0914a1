/*
 * Window sized to the desktop work area that hosts the browser built by MainFormModel and shows
 * status text. It subscribes to the model's browser event and to the static message channel before
 * calling initial, so both the control and the earliest messages arrive. The browser is added to
 * container, and each message is written to labelMessage on the UI thread.
 */
using CefSharp.Wpf;
using PalettePlayer;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PalettePlayerForXP_WPF
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        MainFormModel model = new MainFormModel();

        public MainWindow()
        {
            InitializeComponent();

            // Work area excludes the taskbar.
            this.Width = SystemParameters.WorkArea.Width;
            this.Height = SystemParameters.WorkArea.Height;

         
            // Must come before initial, which raises the event during the call.
            model.GetBrowserEvent += Model_GetBrowserEvent;

            MessageHandler.PushMessageEvent += MessageHandler_PushMessageEvent;

            try
            {
                model.initial();
            }
            catch (Exception x)
            {
                MessageHandler.Message = x.Message;
            }
            
           


        }

        private void Model_GetBrowserEvent(object obj)
        {
            if (obj == null)
                return;

            // The cast relies on initial raising the event only with the browser control.
            ChromiumWebBrowser b = (ChromiumWebBrowser)obj;

            this.container.Children.Add(b);
        }

        private void MessageHandler_PushMessageEvent(object obj)
        {
            try
            {
                string message = (string)obj;                
                // Invoke blocks the setter's thread until the label is updated, so messages from
                // browser threads are applied in order.
                labelMessage.Dispatcher.Invoke(
                   new Action(
                     delegate
                     {
                         
                         // Null clears the label, the literal "no" maps to a fixed offline hint,
                         // and any other text is shown as is.
                         if (message == null)
                         {
                             labelMessage.Text = "";
                         }
                         else if (message == "no")
                         {
                             labelMessage.Text = "无网络连接，提示：\r\n第一次运行程序需在联网环境下进行.";
                         }
                         else {
                             
                            
                         labelMessage.Text = message;
                         }
                     }
                   )
                );
            }
            catch (Exception x) {
                // Reporting re-enters this handler, so a failure to show the report itself ends here.
                if (!((obj as string) ?? "").StartsWith("出错了. "))
                    MessageHandler.Message = "出错了. " + x.Message;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
