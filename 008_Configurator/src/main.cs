/*
 * Declares the namespace-level delegate and enums used elsewhere for status list display, feature
 * status and assembly type.
 */
using System.Windows.Forms;
using Configurator.Properties;
using IWWPluginInterfaces;
using Microsoft.Win32;


namespace Configurator
{
    internal delegate void AddStatusTextDelegate(ListBox StatusListBox, ListBoxItemObject item);

    public enum eFeatureStatus{unknown, error , notconfigured , warning , configured, notinstalled ,dependent};
    
    public enum AssemblyType {eForm,ePropertyGrid}                                  
}
