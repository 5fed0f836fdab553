namespace ElleLix.HistClient.UI
{
   using System;
   using System.Windows.Forms;
   using ElleLix.HistClient.Util;
   using ElleLix.HistClient.Database;

   /// <summary>
   /// Class for some common event notifications from the server.
   /// </summary>
   public class aaServerNotifications
   {
      private static aaLocalizer s_localizer = aaLocalizer.GetLocalizer("ElleLix.HistClient.UI.Localization");

      /// <summary>
      /// Private constructor: the class only exposes static members and is never instantiated.
      /// </summary>
      private aaServerNotifications()
      {
      }

      #region Public Methods

      /// <summary>
      /// Notify user with a message box.
      /// </summary>
      /// <param name="owner"> The window that owns the dialog. </param>
      /// <param name="server">
      /// The server that the message is associated with.
      /// <remarks>
      /// Allows user to connect to a different node.
      /// </remarks>
      /// </param>
      /// <param name="notice">
      /// The type of notification to make to the user.
      /// </param>
      /// <param name="message">
      /// The message to display to the user.
      /// </param>
      /// <param name="data">
      /// Optional data that is supplied with the notification.
      /// </param>
      /// <returns> True, if the notification was handled or the user confirmed the new connection. </returns>
      public static bool NotifyUser(IWin32Window owner, IServerInterface server, aaUserNotification notice, string message, ref object data)
      {
         bool success = false;

         switch (notice)
         {
            // None is treated as an error and shown with the product name as the caption.
            case aaUserNotification.None:
               {
                  aaSandBox.MessageBox(owner, message, aaUtilities.GetNewProductName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
               }
               success = true;
               break;
            case aaUserNotification.ConnectionDown:
               {
                  aaSandBox.MessageBox(owner, message, null, MessageBoxButtons.OK, MessageBoxIcon.Information);

                  using (aaServerConnectionForm connectionDlg = new aaServerConnectionForm(false))
                  {
                     connectionDlg.Server = server;
                     var dialogResult = connectionDlg.ShowDialog(owner);

                     if (dialogResult == DialogResult.OK)
                     {
                        // The new connection reuses the old server's name and HTTP setting, then
                        // takes the dialog's settings through CopyTo.
                        var newServer = aaServerFactory.Create(server.Name, server.UseHttp) as IServerInterface;
                        connectionDlg.ServerConnectionControl.CopyTo(newServer);
                        // Only on OK is data replaced with the new server; otherwise the caller's
                        // value stays as passed in.
                        data = newServer;
                     }

                     // Returns true only when the user confirmed the reconnect dialog; cancelling
                     // returns false even though the message was shown.
                     success = dialogResult == DialogResult.OK;
                  }
               }
               break;
            // Any other notification type is not handled and returns false without showing
            // anything.
            default:
               success = false;
               break;
         }

         return success;
      }
      #endregion
   }
}
