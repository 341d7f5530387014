using System;

// Util.Save 가 저장하지 않는 멤버
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class DoNotSerialize : Attribute
{
}
