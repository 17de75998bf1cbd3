// Stand-in for the host SDK's XHEPluginsCommon: plug-in attributes, test content and logging.
using System;

namespace XHEPluginsCommon
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginAttribute : Attribute
    {
    }
}

namespace XHEPluginsCommon.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class WorkClassAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CodeGenerationAttribute : Attribute
    {
        public CodeGenerationAttribute(string category, string description, bool newCommand)
        {
            Category = category;
            Description = description;
            NewCommand = newCommand;
        }

        public string Category { get; }
        public string Description { get; }
        public bool NewCommand { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class FilePathAttribute : Attribute
    {
    }

    /// <summary>
    /// The four Localized* attributes name a resource key; the type marks whose resources.
    /// </summary>
    public abstract class LocalizedAttribute : Attribute
    {
        protected LocalizedAttribute(string resourceKey, Type resourceType)
        {
            ResourceKey = resourceKey;
            ResourceType = resourceType;
        }

        public string ResourceKey { get; }
        public Type ResourceType { get; }
    }

    public sealed class LocalizedPluginDisplayNameAttribute : LocalizedAttribute
    {
        public LocalizedPluginDisplayNameAttribute(string resourceKey, Type resourceType) : base(resourceKey, resourceType) { }
    }

    public sealed class LocalizedCategoryAttribute : LocalizedAttribute
    {
        public LocalizedCategoryAttribute(string resourceKey, Type resourceType) : base(resourceKey, resourceType) { }
    }

    public sealed class LocalizedDisplayNameAttribute : LocalizedAttribute
    {
        public LocalizedDisplayNameAttribute(string resourceKey, Type resourceType) : base(resourceKey, resourceType) { }
    }

    public sealed class LocalizedDescriptionAttribute : LocalizedAttribute
    {
        public LocalizedDescriptionAttribute(string resourceKey, Type resourceType) : base(resourceKey, resourceType) { }
    }
}

namespace XHEPluginsCommon.ForTests
{
    /// <summary>
    /// A file, relative to the plug-in's folder, that InitTest copies into the script folder.
    /// </summary>
    public sealed class TestContentItem
    {
        public TestContentItem(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public static class TestContentItemFactory
    {
        public static TestContentItem CreateManualItem(string path) => new TestContentItem(path);
    }
}

namespace XHEPluginsCommon.Tools
{
    public static class LoggerHelper
    {
        public static void LogError(Exception exception, string message)
        {
            Console.Error.WriteLine(message);
            Console.Error.WriteLine(exception);
        }
    }
}
