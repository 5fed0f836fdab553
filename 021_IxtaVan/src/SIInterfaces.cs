using System;

namespace IxtaVan
{
    /// <summary>
    /// Read access to the install properties (Install.*) for pages and plug-ins; ManageInstallProperties
    /// implements it.
    /// </summary>
    public interface ISINorlaTecInterface
    {
        string GetInstallAttribute(string AttributeName);
        bool IsAttributeSet(string AttributeName);
        string[] EnumAttributes();
    }

    /// <summary>
    /// Access to the user properties (User.*); ManageUserProperties implements it.
    /// </summary>
    public interface ISIWWUserInterface
    {
        string GetUserAttribute(string AttributeName);
        bool SetUserAttribute(string AttributeName, string AttributeValue);
        bool IsAttributeSet(string AttributeName);
    }
}
