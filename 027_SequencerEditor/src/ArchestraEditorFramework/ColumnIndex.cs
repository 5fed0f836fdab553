namespace ArchestraEditorFramework
{
  /// <summary>The columns of an OutputsListView: 0 the row ID, then the alias and its value.</summary>
  public enum ColumnIndex
  {
    Alias = 1,
    Value = 2,
  }
}
