/*
 * Checks an address string against a case-insensitive pattern for a local part, an @ and a dotted
 * domain.
 */
using UnityEngine;

using System.Text.RegularExpressions;

/**
Email validation method.
**/
public static class EmailValidityChecker
{
	static Regex ValidEmailRegex = CreateValidEmailRegex();

	private static Regex CreateValidEmailRegex()
	{
		// The local part is either quoted or unquoted with no leading, trailing or doubled dot.
		// The domain must start and end alphanumeric and end in an alphabetic suffix of two or
		// more letters.
		string validEmailPattern = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|" + @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)" + @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";
		return new Regex(validEmailPattern, RegexOptions.IgnoreCase);
	}

	public static bool EmailIsValid(string emailAddress)
	{
		return ValidEmailRegex.IsMatch(emailAddress);
	}
}
