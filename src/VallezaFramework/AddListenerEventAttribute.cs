using System;

namespace VallezaFramework
{
    /// <summary>
    /// Marks a method that other code calls through ListenerFrameComponent.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class AddListenerEventAttribute : Attribute
    {
    }
}
