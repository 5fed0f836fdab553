// The typed client of the historian's REST service (OData v4, under "<server>/Historian/v2/"):
// its entity sets, the tag group key with the group's tags and sub-groups, and the entity types,
// with the properties the historian client reads.
using System;
using Microsoft.OData.Client;

namespace aaNCHRestClient.v2
{
    public class Container : DataServiceContext
    {
        public Container(Uri serviceRoot)
            : base(serviceRoot)
        {
        }

        public DataServiceQuery<Tag> Tags { get { return CreateQuery<Tag>("Tags"); } }

        public DataServiceQuery<TagGroup> TagGroups { get { return CreateQuery<TagGroup>("TagGroups"); } }

        public DataServiceQuery<ProcessValue> ProcessValues { get { return CreateQuery<ProcessValue>("ProcessValues"); } }

        public DataServiceQuery<SystemParameter> SystemParameters { get { return CreateQuery<SystemParameter>("SystemParameters"); } }
    }

    public static class ExtensionMethods
    {
        public static TagGroupSingle ByKey(this DataServiceQuery<TagGroup> source, string groupID)
        {
            return new TagGroupSingle(source.Context, "TagGroups('" + Uri.EscapeDataString(groupID.Replace("'", "''")) + "')");
        }
    }

    public class TagGroupSingle
    {
        readonly DataServiceContext context;
        readonly string path;

        public TagGroupSingle(DataServiceContext context, string path)
        {
            this.context = context;
            this.path = path;
        }

        public DataServiceQuery<Tag> Tags { get { return context.CreateQuery<Tag>(path + "/Tags"); } }

        public DataServiceQuery<TagGroup> Groups { get { return context.CreateQuery<TagGroup>(path + "/Groups"); } }
    }

    public class Tag
    {
        public string FQN { get; set; }
        public string Description { get; set; }
        public string TagType { get; set; }
        public string Source { get; set; }
        public string EngUnit { get; set; }
        public double EngUnitMin { get; set; }
        public double EngUnitMax { get; set; }
        public string MessageOn { get; set; }
        public string MessageOff { get; set; }
        public string InterpolationType { get; set; }
    }

    public class TagGroup
    {
        public string GroupID { get; set; }
        public string GroupName { get; set; }
        public string ParentID { get; set; }
    }

    public class ProcessValue
    {
        public DateTimeOffset DateTime { get; set; }
        public string FQN { get; set; }
        public double? Value { get; set; }
        public string Text { get; set; }
        public int OpcQuality { get; set; }
    }

    public class SystemParameter
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
