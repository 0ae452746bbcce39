/*
 * Class-only attribute that is allowed once per class and not inherited; it stores a prefix
 * string.
 */
using System;
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Class,
                        Inherited = false,
                        AllowMultiple = false)]
sealed class ModifierSlotsAttribute : Attribute
{
    public string Prefix { get; set; }

    public ModifierSlotsAttribute(string prefix)
    {
        this.Prefix = prefix;
    }
}
