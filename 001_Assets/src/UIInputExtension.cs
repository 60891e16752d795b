/*
 * Adds or removes a UIInput validator that rejects carriage return and line feed by returning
 * '\0', which keeps input on a single line.
 */
using System;
using UnityEngine;

public static class UIInputExtension
{
	public static char FilterNewLine(string current, char nextChar)
	{
		switch (nextChar) {
		case '\r':
		case '\n':
			return '\0';
		default:
			return nextChar;
		}
	}

	public static void SetFilterNewLine(this UIInput input)
	{
		// Removing before adding keeps at most one copy in the validator chain, so repeated calls
		// do not stack the filter.
		input.validator = (UIInput.Validator)Delegate.Remove(input.validator, new UIInput.Validator(FilterNewLine));
		input.validator = (UIInput.Validator)Delegate.Combine(input.validator, new UIInput.Validator(FilterNewLine));
	}

	public static void UnsetFilterNewLine(this UIInput input)
	{
		input.validator = (UIInput.Validator)Delegate.Remove(input.validator, new UIInput.Validator(FilterNewLine));
	}
}
