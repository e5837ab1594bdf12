// Replacement for the [GetComponentInChildren] inspector attribute, written from its uses in src/ (a plain marker: the field is filled by whoever builds the object).
using System;

[AttributeUsage(AttributeTargets.Field)]
public class GetComponentInChildrenAttribute : Attribute {
    public GetComponentInChildrenAttribute(bool includeInactive = false) { }
}
