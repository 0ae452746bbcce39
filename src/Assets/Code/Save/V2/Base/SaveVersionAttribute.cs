/*
 * Marks a save block class or struct with its integer version number.
 */
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
public class SaveVersionAttribute : Attribute
{
    public int Version;

    public SaveVersionAttribute(int version)
    {
        Version = version;
    }
}
