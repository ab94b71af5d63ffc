using UnityEngine;

/// <summary>
/// Holds the same data as ConditionalHideAttribute: the source field name and hide-versus-disable.
/// Any difference in behaviour comes from the drawer that reads it.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Property | System.AttributeTargets.Field, Inherited = true)]
public class ConditionalShowAttribute : PropertyAttribute {

	/// <summary>
	/// The name of the bool field that will be in control
	/// </summary>
	public string ConditionalSourceField = string.Empty;
	
	/// <summary>
	/// TRUE - Hide in inspector / FALSE - Disable in inspector 
	/// </summary>
	public bool HideInInspector= false;


	// Use this for initialization
	public ConditionalShowAttribute(string conditionalSourceField)
	{
		ConditionalSourceField=conditionalSourceField;
		// Defaults to disabling the field rather than hiding it.
		HideInInspector=false;
	}

	public ConditionalShowAttribute(string conditionalSourceField, bool hideInInspector )
	{
		ConditionalSourceField=conditionalSourceField;
		HideInInspector= hideInInspector;
	}
}
