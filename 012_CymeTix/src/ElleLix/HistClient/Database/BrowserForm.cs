using System;
using System.Windows.Forms;

namespace ElleLix.HistClient.Database
{
   /// <summary>
   /// The cloud sign-in window: a browser the user signs in with. When the browser reaches the
   /// token address, the page's text is the token; it is handed on and the window closes.
   /// </summary>
   public class BrowserForm : Form
   {
      private readonly string m_tokenUrl;
      private readonly string m_signOutUrl;
      private readonly string m_origin;
      private readonly Action<string> m_onToken;

      public BrowserForm(string tokenUrl, string signOutUrl, string origin, Action<string> onToken)
      {
         m_tokenUrl = tokenUrl;
         m_signOutUrl = signOutUrl;
         m_origin = origin;
         m_onToken = onToken;
         Width = 800;
         Height = 600;
         StartPosition = FormStartPosition.CenterScreen;
         Browser = new WebBrowser();
         Browser.Dock = DockStyle.Fill;
         Browser.DocumentCompleted += Browser_DocumentCompleted;
         Controls.Add(Browser);
      }

      public WebBrowser Browser { get; private set; }

      public string Title
      {
         get { return Text; }
         set { Text = value; }
      }

      /// <summary>Extra header lines sent with each page the window opens.</summary>
      public string HttpHeader { get; set; }

      private void Browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
      {
         if (e.Url == null || !e.Url.AbsoluteUri.StartsWith(m_tokenUrl, StringComparison.OrdinalIgnoreCase))
            return;
         string token = Browser.Document != null && Browser.Document.Body != null ? Browser.Document.Body.InnerText : null;
         m_onToken((token ?? string.Empty).Trim().Trim('"'));
         Close();
      }
   }
}
