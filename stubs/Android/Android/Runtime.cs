// Stand-in for Mono.Android (Android.Runtime): the attribute that marks the app's Resource class.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android.Runtime
{
    /// <summary>Marks an enum parameter bound from a Java int.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class RegisterAttribute : Attribute { public RegisterAttribute(string name) { } }
}
