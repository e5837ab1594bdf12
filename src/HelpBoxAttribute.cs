/*
 * Carries a help message and HelpBoxType for a field's inspector drawer; order goes to
 * PropertyAttribute.order, which ranks it among that field's attributes.
 */
using System;
using UnityEngine;

[AttributeUsage(
    AttributeTargets.Field
    , Inherited = true
    , AllowMultiple = true
    )]
public sealed class HelpBoxAttribute : PropertyAttribute
{
    public string Message;
    public HelpBoxType Type;

    public HelpBoxAttribute(string message, HelpBoxType type = HelpBoxType.None, int order = 0)
    {
        Message = message;
        Type = type;
        this.order = order;
    }
}
