/*
 * Marks a UI event method taking an int with the enum the int stands for, so the inspector can
 * offer the enum's values.
 */
using System;
using UnityEngine;

public class EnumActionAttribute : PropertyAttribute
{
    public Type enumType;

    public EnumActionAttribute(Type enumType)
    {
        this.enumType = enumType;
    }
}
