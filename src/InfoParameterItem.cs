/*
 * One info-panel row: a parameter type, its text or skill name, and a required level that defaults
 * to 0.
 */
using SqlAdapter;
using UnityEngine;

internal class InfoParameterItem
{
	internal InfoParameterType Type;
	internal string Value;
	internal int Level;

	internal InfoParameterItem(InfoParameterType type, string value = "", int level = 0)
	{
		Type = type;
		Value = value;
		Level = level;
	}
}
