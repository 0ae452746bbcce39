/*
 * Class-only attribute that is allowed once per class and not inherited; it records a modifier
 * category type.
 */
using System;
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Class,
                       Inherited = false,
                       AllowMultiple = false)]
sealed class ModifiersAttribute : Attribute
{
    public Type Category { get; set; }
    public ModifiersAttribute(Type category)
    {
        this.Category = category;
    }
}
