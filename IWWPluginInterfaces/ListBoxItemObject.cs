namespace IWWPluginInterfaces
{
    /// <summary>
    /// One line of the Configurator's status list.
    /// </summary>
    public class ListBoxItemObject
    {
        public ListBoxItemObject(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public override string ToString()
        {
            return Text;
        }
    }
}
