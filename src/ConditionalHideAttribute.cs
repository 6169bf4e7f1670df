using UnityEngine;
using System;

#if UNITY_EDITOR
using UnityEditor;
#endif

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute {

    //The name of the field that will be in control
    public string conditionalSourceField;
    public int enumIndex;

    public ConditionalHideAttribute(string boolVariableName) {
        this.conditionalSourceField = boolVariableName;
    }
    public ConditionalHideAttribute(string enumVariableName, int enumIndex) {
        this.conditionalSourceField = enumVariableName;
        this.enumIndex = enumIndex;
    }
}
