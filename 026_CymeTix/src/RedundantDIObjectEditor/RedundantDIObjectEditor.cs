using ArchestraEditorFramework;

namespace RedundantDIObjectEditor
{
    /// <summary>
    /// The redundant DI object editor: an editor form with the framework's caption panel and tab
    /// control. The repository holds none of its pages or logic.
    /// </summary>
    public class RedundantDIObjectEditor : aaBaseEditorForm
    {
    }
}
