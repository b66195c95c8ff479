/*
 * Holds one resolved dynamic value that the items compiler builds for a trigger's source variable
 * or threshold. It is serialized under the element name DynamicValue, with its four members
 * written in Order 1 to 4.
 */
using System.Runtime.Serialization;
using NotificationPolicyCompiler_Contracts;

namespace NotificationPolicyCompiler_Impl;

[DataContract(Name = "DynamicValue", Namespace = "")]
public class NPDynamicValue : INPDynamicValue
{
	[DataMember(Name = "IsOPVariable", Order = 1)]
	public bool IsOPVariable { get; set; }

	[DataMember(Name = "Value", Order = 2)]
	public string Value { get; set; }

	[DataMember(Name = "BitMask", Order = 3)]
	public uint BitMask { get; set; }

	[DataMember(Name = "StructureItemAccessPathRID", Order = 4)]
	public int StructureItemAccessPathRID { get; set; }

	/// <summary>
	/// The parameterless defaults are: not an OP variable, an empty value, a zero mask and a zero
	/// path RID.
	/// </summary>
	public NPDynamicValue()
	{
		IsOPVariable = false;
		Value = "";
		BitMask = 0u;
		StructureItemAccessPathRID = 0;
	}

	public NPDynamicValue(bool isOpVariable, string value, uint bitMask, int structureItemAccessPathRid)
	{
		IsOPVariable = isOpVariable;
		Value = value;
		BitMask = bitMask;
		StructureItemAccessPathRID = structureItemAccessPathRid;
	}
}
