/*
 * Inspector attribute that names a source field and a list of enum values; a property drawer can
 * compare that field with the listed values to show, hide or disable the marked member.
 */
using UnityEngine;
using System;

[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Property | System.AttributeTargets.Field, Inherited = true)]
public class ConditionalEnumShowAttribute : PropertyAttribute {


	public string ConditionalSourceField = string.Empty;
	public bool HideInInspector= false;
	public Enum[] targetEnums;

	public ConditionalEnumShowAttribute(string conditionalSourceField,params object[] targetEnums){
		ConditionalSourceField=conditionalSourceField;
		HideInInspector=false;
		this.targetEnums=castEnums(targetEnums);
	}
	public ConditionalEnumShowAttribute(string conditionalSourceField, bool hideInInspector,params object[] targetEnums){
		ConditionalSourceField=conditionalSourceField;
		HideInInspector= hideInInspector;
		this.targetEnums=castEnums(targetEnums);
	}

	/// <summary>
	/// Casts each params argument to Enum in order, so any non-enum argument throws
	/// InvalidCastException while the attribute is being built.
	/// </summary>
	private Enum[] castEnums(object[] enums){
		Enum[] returnEnums=new Enum[enums.Length];
		for (int i = 0; i < enums.Length; i++) {
			returnEnums[i]=(Enum)enums[i];
		}
		return returnEnums;
	}
}
