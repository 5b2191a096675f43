namespace A;

using System;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method)]
public sealed class MarkerAttribute : Attribute
{
    public MarkerAttribute() { }
}
