using UnityEngine;

/// <summary>
/// Holds the name of a controlling bool and whether to hide the field or just disable it. The
/// inspector drawer that reads these values lives elsewhere.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Property | System.AttributeTargets.Field, Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute {

	/// <summary>
	/// The name of the bool field that will be in control
	/// </summary>
	public string ConditionalSourceField = string.Empty;
	
	/// <summary>
	/// TRUE - Hide in inspector / FALSE - Disable in inspector 
	/// </summary>
	public bool HideInInspector= false;


	// Use this for initialization
	public ConditionalHideAttribute(string conditionalSourceField)
	{
		ConditionalSourceField=conditionalSourceField;
		// Defaults to disabling the field rather than hiding it.
		HideInInspector=false;
	}

	public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector )
	{
		ConditionalSourceField=conditionalSourceField;
		HideInInspector= hideInInspector;
	}
}
