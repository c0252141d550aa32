using System;
using UnityEngine;

/// <summary>
/// Inspector attribute: the field shows only while the field named conditionalSourceField is set
/// (a true bool, an assigned object), or only while it is not when inverse. Otherwise it is
/// greyed out, or hidden when hideInInspector.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ConditionalHideAttribute : PropertyAttribute
{
    public string conditionalSourceField;
    public bool hideInInspector;
    public bool inverse;

    public ConditionalHideAttribute(string conditionalSourceField)
    {
        this.conditionalSourceField = conditionalSourceField;
    }

    public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector)
    {
        this.conditionalSourceField = conditionalSourceField;
        this.hideInInspector = hideInInspector;
    }
}
