// Stands in for the graphics host's public interfaces that a client control (the alarm grid, 010) implements and
// calls: the well-known client control contract, run-time events, undo/redo, expressions and their subscription,
// the binary streams of the saved graphic, the toolbox entry and the custom configuration pages.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace ArchestrA.Visualization.GraphicLibraryPublic
{
    public interface IGraphicSite
    {
        object GetService(Type serviceType);
        bool DesignMode { get; }
    }

    public interface ICompiledData { }

    public interface IWellKnownClientControl
    {
        void Compile(ICompiledData compiledData);
        ICustomConfigurationData[] CustomConfigurations { get; }
        void GetExpressions(out List<IExpression> expressions);
        void GetLocalizedContent(out Dictionary<int, string> content);
        void GetStringsForSubstitution(out List<int> content);
        bool HasErrors { get; }
        bool HasLocalizableContent { get; }
        void Initialize(IGraphicSite site);
        void Load(IBinaryReader reader);
        void Save(IBinaryWriter writer);
        void Load(XmlNode nodeIn);
        void Save(XmlDocument doc, XmlNode nodeIn);
        void SetLocalizedContent(Dictionary<int, string> content);
    }

    public interface IRuntimeEvents
    {
        void OnHide();
        void OnShow();
        void OnStartup();
        void OnShutDown();
        void OnOwningObjectChange(string newOwningObject);
    }

    public interface IUndoRedo
    {
        void Dispose(object property, object value);
        void ProcessUndoRedo(object property, object value);
    }

    public interface IUndoRedoService
    {
        void AddUndoRedo(string property, object value, string description, IUndoRedo owner);
    }

    public interface IUpdateErrorStatus { }

    public interface IExpressionDataChangeCallback
    {
        void OnExpressionDataChange(int userData);
    }

    public interface IExpressionCreator
    {
        IExpression CreateExpression();
    }

    public interface IExpressionSubscription
    {
        void Subscribe(IExpression expression, IExpressionDataChangeCallback callback, int userData, out int handle);
        void Activate(int handle);
        void Suspend(int handle);
        void Unsubscribe(int handle);
    }

    public partial interface IExpression : IDisposable
    {
        string ExpressionString { get; set; }
        bool HasError { get; }
        IData Value { get; }
        IQuality Quality { get; }
        void Compile(ICompiledData compiledData);
    }

    public interface IQuality
    {
        GraphicLibraryQuality GraphicLibraryQuality { get; }
    }

    /// <summary>The quality of an expression's value; its name is what the control shows.</summary>
    public enum GraphicLibraryQuality { Bad, Good, Initializing, Uncertain, Unknown }

    public enum aaDataType { aaInteger, aaFloat, aaDouble, aaString }

    public interface IData
    {
        aaDataType DataType { get; }
        double Double { get; }
        float Float { get; }
        int Integer { get; }
        string String { get; }
    }

    public partial interface IBinaryReader
    {
        bool ReadBoolean();
        byte[] ReadBytes(int count);
        int ReadInt32();
        string ReadString();
        uint ReadUInt32();
    }

    public interface IBinaryReader2 : IBinaryReader
    {
        long GetCurrentStreamPosition();
        void SeekStream(long position);
    }

    public partial interface IBinaryWriter
    {
        void Write(bool value);
        void Write(byte[] value);
        void Write(int value);
        void Write(string value);
        void Write(uint value);
    }

    public interface IaaToolBoxItem
    {
        string DisplayName { get; }
        Image EnabledImage { get; }
        Image DisabledImage { get; }
    }

    public partial interface ICustomConfigurationSite { }

    public interface ICustomConfigurationControl
    {
        void Cancel();
        void Clear();
        void Commit();
        bool HasErrors { get; }
        void Initialize(ICustomConfigurationSite site);
        void UpdateThemeColors();
        void Validate();
    }

    public interface ICustomConfigurationData
    {
        ICustomConfigurationControl Control { get; }
        string Description { get; }
        string DisplayName { get; }
        Image LargeIcon { get; }
        Image LargeIcon_Error { get; }
        Image SmallIcon { get; }
        Image SmallIcon_Error { get; }
    }
}
