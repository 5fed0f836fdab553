using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace ElleLix.HistClient.Util
{
   /// <summary>
   /// Reads and writes the attributes and child elements of one element of a settings document.
   /// Passwords saved encrypted are protected with ProtectedData for the current user.
   /// </summary>
   public class aaXmlTools
   {
      private readonly XmlDocument m_doc;
      private readonly XmlElement m_element;

      public aaXmlTools(XmlDocument doc, XmlElement element)
      {
         m_doc = doc;
         m_element = element;
      }

      /// <summary>The file's path in the user's application data folder; the folder is created.</summary>
      public static string ApplicationDataPath(string folder, string fileName)
      {
         string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Galleto", "HistClient", folder);
         Directory.CreateDirectory(path);
         return Path.Combine(path, fileName);
      }

      public string StringAttribute(string name)
      {
         return StringAttribute(name, string.Empty);
      }

      public string StringAttribute(string name, string defaultValue)
      {
         return m_element.HasAttribute(name) ? m_element.GetAttribute(name) : defaultValue;
      }

      public int IntAttribute(string name, int defaultValue)
      {
         int value;
         return int.TryParse(StringAttribute(name, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
      }

      public bool BoolAttribute(string name, bool defaultValue)
      {
         bool value;
         return bool.TryParse(StringAttribute(name, null), out value) ? value : defaultValue;
      }

      /// <summary>A password attribute; encrypted, it is read back through ProtectedData (the default when it cannot be).</summary>
      public string PasswordAttribute(string name, string defaultValue, bool encrypted)
      {
         string text = StringAttribute(name, null);
         if (text == null || !encrypted || text.Length == 0)
            return text ?? defaultValue;
         try
         {
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(text), null, DataProtectionScope.CurrentUser));
         }
         catch (Exception)
         {
            return defaultValue;
         }
      }

      public aaXmlTools SelectChildTool(string name)
      {
         XmlElement child = m_element.SelectSingleNode(name) as XmlElement;
         return child == null ? null : new aaXmlTools(m_doc, child);
      }

      public void AddNewAttribute(string name, string value)
      {
         m_element.SetAttribute(name, value ?? string.Empty);
      }

      public void AddNewAttribute(string name, int value)
      {
         AddNewAttribute(name, value.ToString(CultureInfo.InvariantCulture));
      }

      public void AddNewAttribute(string name, bool value)
      {
         AddNewAttribute(name, value.ToString());
      }

      public void AddNewPasswordAttribute(string name, string value, bool encrypted)
      {
         if (encrypted && !string.IsNullOrEmpty(value))
            value = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser));
         AddNewAttribute(name, value);
      }

      public XmlElement AddChild(string name)
      {
         XmlElement child = m_doc.CreateElement(name);
         m_element.AppendChild(child);
         return child;
      }
   }
}
